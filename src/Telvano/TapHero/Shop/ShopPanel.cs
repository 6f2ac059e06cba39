/*
 * Builds and animates the in-app purchase shop panel. Start hides the panel, localizes the titles,
 * sizes the first two button rows for the screen aspect and empties four row containers. When the
 * store reports it is initialized, PopulateShop fills those rows with one ShopButton per diamond
 * or pack item, sorted by amount. ShowPanel and HidePanel tween the panel height between
 * sizeDeltaY and zero, and m_animating blocks a new tween while one is running. The gold, diamond
 * and fragment texts copy the bank panel's texts whenever it raises its update delegates.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class ShopPanel : Singleton<ShopPanel>
    {
        public GameObject ShopButtonPrefab;
        public GameObject ShopUIButton;
        private bool m_animating = false;
        /// <summary>
        /// Height offset of the fully hidden panel, set to -2048 in InitializeDocking; the tweens
        /// animate sizeDelta.y between this value and 0.
        /// </summary>
        private float sizeDeltaY;

        public MeshText DiamondsTitle;
        public MeshText SpecialOfferTitle;
        public MeshText Gold;
        public MeshText Diamonds;
        public MeshText Fragments;

        // settings
        private RectTransform m_rectTransform;
        private ScrollRect m_scrollRect;
        /// <summary>
        /// Buttons created by PopulateShop; they are destroyed and cleared on each repopulation and
        /// relocalized when the language changes.
        /// </summary>
        private List<ShopButton> m_ShopButtons = new List<ShopButton>();

        public LayoutElement ButtonsLine0;
        public LayoutElement ButtonsLine1;
        /// <summary>
        /// Four row containers found by path in Start: rows 0 and 1 hold diamonds, and rows 2 and 3
        /// hold packs.
        /// </summary>
        private GameObject[] ButtonsLine;

        private void Awake()
        {
            // Subscribed in Awake, but PopulateShop indexes ButtonsLine, which Start fills, so the
            // store callback needs Start to have run first.
            Singleton<IAPModel>.Instance.OnStoreInitialized += PopulateShop;
        }
        void Start()
        {
            Singleton<ShopPanel>.m_instance = this;

            // InitializeDocking deactivates the GameObject, so the panel starts hidden, while the
            // rest of this Start call still runs.
            InitializeDocking();
            UpdateLanguage();
            ConfigResolution();

            LocalizationModel.LanguageChangedDelegate += UpdateLanguage;

            ButtonsLine = new GameObject[4];

            ButtonsLine[0] = transform.Find("Scroll View/Viewport/Content/ButtonsLine0").gameObject;
            ButtonsLine[1] = transform.Find("Scroll View/Viewport/Content/ButtonsLine1").gameObject;
            ButtonsLine[2] = transform.Find("Scroll View/Viewport/Content/ButtonsLine2").gameObject;
            ButtonsLine[3] = transform.Find("Scroll View/Viewport/Content/ButtonsLine3").gameObject;

            TelvanoExtensions.ClearChildren(ButtonsLine[0].transform);
            TelvanoExtensions.ClearChildren(ButtonsLine[1].transform);
            TelvanoExtensions.ClearChildren(ButtonsLine[2].transform);
            TelvanoExtensions.ClearChildren(ButtonsLine[3].transform);

            BankPanel.GoldUpdateDelegateUI += GoldUpdated;
            BankPanel.DiamondUpdateDelegateUI += DiamondsUpdated;
            BankPanel.FragmentUpdateDelegateUI += FragmentsUpdated;
        }


        private void ClearShop()
        {
            foreach (ShopButton button in m_ShopButtons)
            {
                Destroy(button.gameObject);
            }
            m_ShopButtons.Clear();
        }
        private void PopulateShop()
        {
            // Destroys buttons from any earlier call so that a repeated store initialization does
            // not duplicate them.
            ClearShop();

            int DiamondsIndex = 0;
            int PackIndex = 0;
            int PackLineIndex = 2;

            // If the IAPModel exists, populate the store
            if (IAPModel.Instance)
            {
                // Get a sorted list of tapheroitems
                List<TapHeroIAPItem> SortedItems = new List<TapHeroIAPItem>(IAPModel.Instance.TapHeroItems.Values);
                // Sorts by ascending Amount, so smaller amounts are placed first in each row.
                SortedItems.Sort((TapHeroIAPItem item1, TapHeroIAPItem item2) => { return item1.Amount - item2.Amount; });

                foreach (TapHeroIAPItem item in SortedItems)
                {
                    // Items with no class, or with a class other than Diamonds or Pack, get no
                    // button.
                    if (string.IsNullOrEmpty(item.ItemClass))
                        continue;

                    ShopButton btn = null;

                    if (item.ItemClass == "Diamonds")
                    {
                        // Three buttons per row: diamond items 0 to 2 go to row 0 and items 3 to 5
                        // go to row 1, while a seventh diamond item would compute row 2, which
                        // holds packs.
                        int Index = Mathf.FloorToInt(DiamondsIndex / 3.0f);
                        DiamondsIndex += 1;

                        btn = Instantiate(ShopButtonPrefab, ButtonsLine[Index].transform).GetComponent<ShopButton>();
                    }
                    else if (item.ItemClass == "Pack")
                    {
                        int Index = Mathf.FloorToInt(PackIndex / 3.0f);
                        PackIndex += 1;

                        // Packs are offset to start at row 2; for example, the fifth pack gives
                        // floor(4/3) = 1, which places it in row 3.
                        btn = Instantiate(ShopButtonPrefab, ButtonsLine[PackLineIndex + Index].transform).GetComponent<ShopButton>();
                    }
                    else
                        continue;

                    btn.SetReferences();
                    btn.ShowOffer(false);
                    // The localization key is kept on the title so that Localize can retranslate
                    // it when the language changes.
                    btn.Title.Localization = item.Name;
                    btn.Title.ForceText = LocalizationModel.Instance.GetLocalizedString(item.Name);
                    btn.Price.ForceText = item.LocalizedPrice;
                    btn.Quantity.ForceText = item.Amount.ToString();
                    btn.IAPItemID = item.ItemId;
                    // The icon is chosen from the amount, so ShopButton's amount thresholds decide
                    // which diamond sprite each item shows.
                    btn.SetIcon(item.Amount);
                    btn.gameObject.SetActive(true);

                    m_ShopButtons.Add(btn);
                }
            }

        }

        private void OnDestroy()
        {
            LocalizationModel.LanguageChangedDelegate -= UpdateLanguage;
            if (IAPModel.Instance != null)
                IAPModel.Instance.OnStoreInitialized -= PopulateShop;
            BankPanel.GoldUpdateDelegateUI -= GoldUpdated;
            BankPanel.DiamondUpdateDelegateUI -= DiamondsUpdated;
            BankPanel.FragmentUpdateDelegateUI -= FragmentsUpdated;
        }

        private void InitializeDocking()
        {
            sizeDeltaY = -2048f;

            // Docking settings
            m_rectTransform = GetComponent<RectTransform>();
            // Starts fully collapsed: a sizeDelta.y of -2048 matches the value ShowPanel tweens
            // from.
            m_rectTransform.localPosition = new Vector2(0, -1024);
            m_rectTransform.sizeDelta = new Vector2(0f, sizeDeltaY);
            m_rectTransform.anchoredPosition = new Vector2(0f, 0f);

            // Cache components
            m_scrollRect = GetComponentInChildren<ScrollRect>();

            gameObject.SetActive(false);
        }

        private void ConfigResolution()
        {
            // The width-to-height ratio picks the layout. For example, 1080x1920 gives 0.5625,
            // which falls to the last branch with a preferred height of 740 and normal scale.
            if (((float) Screen.width / (float) Screen.height) >= 0.6f)
            {
                ButtonsLine0.preferredHeight = 740f;
                ButtonsLine1.preferredHeight = 740f;

                ButtonsLine0.transform.localScale = Vector3.one;
                ButtonsLine1.transform.localScale = Vector3.one;
            }
            else if (((float) Screen.width / (float) Screen.height) <= 0.4729064f)
            {
                // Tall screens such as 1080x2340 (about 0.46) get minimum sizes and 85% scale
                // instead of a preferred height.
                ButtonsLine0.minWidth = 1150f;
                ButtonsLine0.minHeight = 720f;
                ButtonsLine1.minWidth = 1150f;
                ButtonsLine1.minHeight = 720f;

                ButtonsLine0.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
                ButtonsLine1.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
            }
            else
            {
                ButtonsLine0.preferredHeight = 740f;
                ButtonsLine1.preferredHeight = 740f;

                ButtonsLine0.transform.localScale = Vector3.one;
                ButtonsLine1.transform.localScale = Vector3.one;
            }

            
        }

        public void Show()
        {
            ShowPanel();
            SoundModel.Instance.Play(SoundEnum.PanelIn, false);
        }

        public void Hide()
        {
            HidePanel();
            SoundModel.Instance.Play(SoundEnum.PanelOut, false);
        }

        public void SwitchShop()
        {
            // Toggles through ShowPanel and HidePanel directly, so unlike Show and Hide it plays
            // no sound.
            if (this.gameObject.activeSelf)
            {
                HidePanel();
            }
            else
            {
                ShowPanel();
            }

        }

        public void ShowPanel()
        {
            // The scroll resets to the top on every call, even when a running tween makes the rest
            // of the call do nothing.
            m_scrollRect.verticalNormalizedPosition = 1f;

            if (!m_animating)
            {
                ShopUIButton.SetActive(false);
                m_animating = true;

                // The object is activated before the tween so the growing panel is visible while
                // it animates.
                gameObject.SetActive(true);

                LeanTween.value(sizeDeltaY, 0f, 0.2f)
                    .setOnUpdate((float value) =>
                    {
                        m_rectTransform.sizeDelta = new Vector2(0, value);
                    })
                    .setOnComplete(() =>
                    {
                        m_animating = false;
                    })
                    .setEaseOutQuad();

            }
        }

        public void HidePanel()
        {

            if (!m_animating)
            {
                ShopUIButton.SetActive(true);
                m_animating = true;

                LeanTween.value(0f, sizeDeltaY, 0.2f)
                    .setOnUpdate((float value) =>
                    {
                        m_rectTransform.sizeDelta = new Vector2(0, value);
                    })
                    .setOnComplete(() =>
                    {
                        m_animating = false;
                        // Deactivation waits until the shrink tween completes so the closing
                        // animation stays visible.
                        gameObject.SetActive(false);
                    })
                    .setEaseOutQuad();

            }


        }

        private void UpdateLanguage()
        {
            LocalizationModel.Instance.LocalizeMeshText(DiamondsTitle);
            LocalizationModel.Instance.LocalizeMeshText(SpecialOfferTitle);

            foreach (ShopButton button in m_ShopButtons)
                button.Localize();
        }

        private void GoldUpdated()
        {
            // Copies the already formatted text from the bank panel instead of formatting the
            // value again.
            Gold.Text = BankPanel.Instance.Gold.Text;
        }
        private void DiamondsUpdated()
        {
            Diamonds.Text = BankPanel.Instance.Diamonds.Text;
        }
        private void FragmentsUpdated()
        {
            Fragments.Text = BankPanel.Instance.Fragments.Text;
        }
    }
}
