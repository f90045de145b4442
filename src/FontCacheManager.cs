/*
 * Pre-warms font glyph textures so that registered strings are rasterised before they are drawn.
 * Callers register Text components or size/string pairs through AddText. CacheAllFonts then runs a
 * coroutine that requests the characters from each Text's own font and style, or from the shared
 * font field for the pairs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class FontCacheManager : Singleton<FontCacheManager>
{
  public Font font;

  [Serializable]
  public struct CachedGlyphs
  {
    public int size;
    public string text;

    public CachedGlyphs (int size, string text)
    {
      this.size = size;
      this.text = text;
    }
  }

  public List<Text> precacheTexts = new List<Text>();
  public List<CachedGlyphs> precacheGlyphs = new List<CachedGlyphs>();

  private void Start ()
  {
  }

  private void Update ()
  {
  }

  public void CacheAllFonts ()
  {
    StartCoroutine(IE_CacheFont());
  }

  public void AddText (Text text)
  {
    precacheTexts.Add(text);
  }

  public void AddText (int fontSize, string text)
  {
    precacheGlyphs.Add(new CachedGlyphs(fontSize, text));
  }

  /// <summary>
  /// All requests happen in the first step, and then the coroutine ends. Entries stay in both
  /// lists, so a second CacheAllFonts call repeats every request.
  /// </summary>
  protected IEnumerator IE_CacheFont ()
  {
    for (int i = 0; i < precacheTexts.Count; ++i)
    {
      string glyphs = precacheTexts[i].text;
      Font font = precacheTexts[i].font;
      font.RequestCharactersInTexture(glyphs, precacheTexts[i].fontSize, precacheTexts[i].fontStyle);
    }
    for (int i = 0; i < precacheGlyphs.Count; ++i)
    {
      this.font.RequestCharactersInTexture(precacheGlyphs[i].text, precacheGlyphs[i].size);      
    }
    yield break;
  }

}
