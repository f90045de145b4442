/*
 * Pulses the alpha of UI components on this object between alphaMin and alphaMax. Start caches any
 * Text, Image, RawImage or CanvasGroup it finds, and Update writes one shared alpha to each of
 * them, keeping their RGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaPulseUIObject : MonoBehaviour
{
  public float alphaMin = 0.2f;
  public float alphaMax = 1f;
  public float pulseDuration = 1f;
  private Text myText;
  private Image myImage;
  private RawImage myRawImage;
  private CanvasGroup myCanvasGroup;
  private float t;
  
	void Start ()
  {
    myText = transform.GetComponent<Text>();
    myImage = transform.GetComponent<Image>();
    myRawImage = transform.GetComponent<RawImage>();
    myCanvasGroup = transform.GetComponent<CanvasGroup>();
  }
  
  void Update ()
  {
    // One full fade in and out takes twice pulseDuration: with 1 second, t rises from 0 to 1 over
    // the first second and falls back over the next.
    t = Mathf.PingPong(Time.time, pulseDuration) / pulseDuration;
    float alpha = Mathf.Lerp(alphaMin, alphaMax, t);
    if (myText)
    {
      myText.color = new Color(myText.color.r, myText.color.g, myText.color.b, alpha);
    }
    if (myImage)
    {
      myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, alpha);
    }
    if (myRawImage)
    {
      myRawImage.color = new Color(myRawImage.color.r, myRawImage.color.g, myRawImage.color.b, alpha);
    }
    if (myCanvasGroup)
    {
      myCanvasGroup.alpha = alpha;
    }
  }
}
