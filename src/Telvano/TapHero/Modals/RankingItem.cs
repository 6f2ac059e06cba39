/*
 * Fills one leaderboard row with its rank, name, stage and avatar, and styles it by rank. Ranks 1
 * to 3 get a medal border, the top background, a visible number badge and a taller row. The
 * player's own row then overrides the background. IsEmpty is a flag that the ranking panel sets to
 * tell filled rows apart from pooled placeholders.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class RankingItem : MonoBehaviour
    {
        public Image ItemBackground;
        public Sprite PlayerBackground;
        public Sprite TopBackground;
        public Sprite NormalBackground;
        public MeshText Position;
        public MeshText Name;
        public MeshText Stage;
        public MeshText MaxStage;
        public GameObject Border;
        public Image BorderImg;

        public GameObject TopNumberBackground;
        public Sprite GoldBorder;
        public Sprite SilverBorder;
        public Sprite BronzeBorder;
        public Image AllyImage;

        private bool _isEmpty;

        public bool IsEmpty { get => _isEmpty; set => _isEmpty = value; }

        /// <summary>
        /// The stage argument goes into MaxStage, and the Stage field is left untouched.
        /// maxAllyUnlock indexes IconsCache.Hero, and any negative value picks the player avatar.
        /// Placeholder rows pass int.MaxValue, so they take the normal styling.
        /// </summary>
        public void SetValues(int realPosition, string name, int stage, int maxAllyUnlock, bool isPlayer)
        {
            Position.Text = realPosition.ToString();
            MaxStage.Text = stage.ToString();
            Name.Text = name;

            if(realPosition == 1)
            {
                BorderImg.sprite = GoldBorder;
            }

            if (realPosition == 2)
            {
                BorderImg.sprite = SilverBorder;
            }

            if (realPosition == 3)
            {
                BorderImg.sprite = BronzeBorder;
            }

            // One rank check drives the border, background, badge and height: 175 for the top
            // three and 165 otherwise. sizeDelta is a struct copy, so the changed size has to be
            // assigned back.
            Border.SetActive(realPosition <= 3);
            if (realPosition <= 3)
            {
                ItemBackground.sprite = TopBackground;
                TopNumberBackground.SetActive(true);
                var size = this.GetComponent<RectTransform>().sizeDelta;
                size.y = 175f;
                this.GetComponent<RectTransform>().sizeDelta = size;
            }
            else
            {
                ItemBackground.sprite = NormalBackground;
                TopNumberBackground.SetActive(false);
                var size = this.GetComponent<RectTransform>().sizeDelta;
                size.y = 165f;
                this.GetComponent<RectTransform>().sizeDelta = size;
            }

            // This runs after the rank styling, so a player in the top three gets PlayerBackground
            // but keeps the medal border.
            if (isPlayer)
            {
                ItemBackground.sprite = PlayerBackground;
            }

            if (maxAllyUnlock < 0)
            {
                AllyImage.sprite = Singleton<IconsCache>.Instance.PlayerBoy.Avatar;
            }
            else
            {
                AllyImage.sprite = Singleton<IconsCache>.Instance.Hero[maxAllyUnlock].Avatar;
            }
        }
    }
}
