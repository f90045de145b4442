using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a car with its skin. The arrows step through the bought cars in unlock order, and the car
/// shown becomes the selected car.
/// </summary>
public class UiCarSelector : MonoBehaviour
{
    public Image carImage;
    public Text carName;
    public Button buttonLeft;
    public Button buttonRight;

    private int carIndex;
    private bool isActive;

    /// <summary>
    /// skinIndex -2 shows the skin the car has selected, -1 its base paint; a text replaces the
    /// car's name. number is not used.
    /// </summary>
    public void InitAsSelector(int carIndex, int skinIndex = -2, string text = "", int number = 0)
    {
        CarSettings car = Singleton<GameSettings>.Instance.CarPreferences.carSettings[carIndex];
        this.carIndex = carIndex;
        isActive = true;

        if (skinIndex == -2)
        {
            skinIndex = car.selectedSkin;
        }
        carImage.sprite = skinIndex == -1 ? car.uiSprite : car.skinSettings[skinIndex].uiSprite;
        carName.text = string.IsNullOrEmpty(text) ? car.name : text;

        bool otherCarBought = GetBoughtCar(1) != carIndex;
        buttonLeft.interactable = otherCarBought;
        buttonRight.interactable = otherCarBought;
    }

    /// <summary>
    /// The arrows do nothing until the next InitAsSelector.
    /// </summary>
    public void Deactivate()
    {
        isActive = false;
    }

    public void ExecuteButtonLeft()
    {
        SelectCar(GetBoughtCar(-1));
    }

    public void ExecuteButtonRight()
    {
        SelectCar(GetBoughtCar(1));
    }

    private void SelectCar(int newCarIndex)
    {
        if (!isActive)
        {
            return;
        }
        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Click);
        Singleton<GameSettings>.Instance.CarPreferences.selectedCarIndex = newCarIndex;
        InitAsSelector(newCarIndex);
    }

    /// <summary>
    /// The next bought car in unlock order in the given direction, wrapping round; this car when no
    /// other is bought.
    /// </summary>
    private int GetBoughtCar(int direction)
    {
        CarPreferences carPreferences = Singleton<GameSettings>.Instance.CarPreferences;
        int count = carPreferences.order.Count;
        int position = carPreferences.GetCarOrderIndex(carIndex);
        for (int i = 1; i < count; i++)
        {
            int index = carPreferences.order[((position + direction * i) % count + count) % count];
            if (carPreferences.carSettings[index].state == CarState.bought)
            {
                return index;
            }
        }
        return carIndex;
    }
}
