// Stand-in for I2.Loc.SetLanguage (I2 Localization): a language button that makes its language current.
using UnityEngine;

namespace I2.Loc
{
    public class SetLanguage : MonoBehaviour
    {
        public string _Language;

        public void ApplyLanguage()
        {
            if (!string.IsNullOrEmpty(_Language))
            {
                LocalizationManager.CurrentLanguage = _Language;
            }
        }
    }
}
