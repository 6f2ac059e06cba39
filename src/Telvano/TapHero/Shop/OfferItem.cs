/*
 * A shop offer entry with title, quantity and icon; Localize replaces the title with the
 * translation of its Localization key.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class OfferItem : MonoBehaviour
    {
        public MeshText Title;
        public MeshText Quantity;
        public Image Icon;

        public void Localize()
        {
            Title.ForceText = Singleton<LocalizationModel>.Instance.GetLocalizedString(Title.Localization);
        }
    }
}
