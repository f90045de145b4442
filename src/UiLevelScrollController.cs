/*
 * Rebuilds the cards on each Activate: the old cards are destroyed, then a card per level is
 * placed along x and added to the scroll's items. The scroll is then moved to the selected level
 * and centred on it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lobby's maps: a card per level, made from an inactive template, mapSpacing apart on the
/// snapping scroll, centred on the selected level.
/// </summary>
public class UiLevelScrollController : MonoBehaviour
{
    public UiScrollRectCenter scrollRectCenter;
    public UiStoreItemMap mapItemPrefab;
    public float mapSpacing = 400f;

    private List<UiStoreItemMap> maps = new List<UiStoreItemMap>();

    public void Activate()
    {
        Deactivate();
        LevelPreferences levelPreferences = Singleton<GameSettings>.Instance.LevelPreferences;
        // Offline means no connection or the game server down. Each card is told once, when it is
        // built.
        bool noInternet = !InternetConnectionStatus.IsInternetConnection() || !InternetConnectionStatus.IsBrarozoServerOnline();

        scrollRectCenter.Clear();
        for (int i = 0; i < levelPreferences.levelSettingsCount; i++)
        {
            UiStoreItemMap map = Instantiate(mapItemPrefab, scrollRectCenter.content);
            map.gameObject.name = "Map" + i;
            map.gameObject.SetActive(true);
            map.transform.localPosition = new Vector3(i * mapSpacing, 0f, 0f);
            map.InitAsStoreItem(i);
            map.SetStateNoInternet(noInternet);
            maps.Add(map);
            scrollRectCenter.items.Add(map.gameObject);
        }
        if (maps.Count == 0)
        {
            return;
        }
        // The first two cards are passed as the distance objects; with one card, both refer to it.
        scrollRectCenter.distanceObject1 = maps[0].gameObject;
        scrollRectCenter.distanceObject2 = maps[Mathf.Min(1, maps.Count - 1)].gameObject;
        scrollRectCenter.Activate();

        int selected = levelPreferences.selectedLevelIndex;
        // The content is moved directly before centring: level 3 with spacing 400 puts it at x
        // -1200.
        scrollRectCenter.content.anchoredPosition = new Vector2(-selected * mapSpacing, scrollRectCenter.content.anchoredPosition.y);
        scrollRectCenter.CenterOn(selected);
    }

    public void Deactivate()
    {
        scrollRectCenter.Deactivate();
        for (int i = 0; i < maps.Count; i++)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame.
            maps[i].gameObject.SetActive(false);
            Destroy(maps[i].gameObject);
        }
        maps.Clear();
    }
}
