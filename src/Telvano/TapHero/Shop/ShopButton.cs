/*
 * A shop button that starts an in-app purchase for its IAPItemID when clicked, and picks a diamond
 * icon from the purchase amount. SetReferences must be called to hook up the click, and each call
 * adds another listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace Telvano.TapHero
{
    public class ShopButton : MonoBehaviour
    {
        public MeshText Title;
        public MeshText Quantity;
        public MeshText Price;
        public GameObject Offer;
        public Image Icon;

        [Header("IAP link")]
        [Tooltip("Check this value in the IAPModel Object")]
        public string IAPItemID;

        public void SetReferences()
        {
            GetComponent<Button>().onClick.AddListener(() => { ButtonPressed(); });
        }


        public void ShowOffer(bool show)
        {
            Offer.gameObject.SetActive(show);
        }

        public void ButtonPressed()
        {
            Singleton<IAPModel>.Instance.PurchaseIAP(IAPItemID);
        }
        public void Localize()
        {
            Title.ForceText = Singleton<LocalizationModel>.Instance.GetLocalizedString(Title.Localization);
        }
        public void SetIcon(int amount)
        {
            Icon.sprite = Singleton<IconsCache>.Instance.Diamonds[GetImageIndex(amount)];
        }

        private int GetImageIndex(int amount)
        {
            // Amount thresholds map to icon indexes 0 to 5. For example, 180 gives 0, 181 gives 1,
            // and 7000 falls through to 5, so IconsCache.Diamonds needs at least six sprites.
            if (amount <= 180)
            {
                return 0;
            }

            else if (amount <= 500)
            {
                return 1;
            }

            else if (amount <= 1200)
            {
                return 2;
            }

            else if (amount <= 3100)
            {
                return 3;
            }

            else if (amount <= 6500)
            {
                return 4;
            }

            // fallback
            return 5;
        }
    }
}
