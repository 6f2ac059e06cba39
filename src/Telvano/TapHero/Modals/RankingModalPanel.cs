/*
 * Shows the global leaderboard in one scroll view holding two lists: the top players and the
 * players near the current one. InitPanel saves the global sprite, localizes the labels and starts
 * SetItems. SetItems pools the rows over several frames and then calls SetRankingModeGlobal(true),
 * which requests both boards from PlayfabManager. Each callback fills its own pool, marks those
 * rows non-empty and sets its loaded flag. BoardLoaded hides the loading indicator once both flags
 * are set, then shows the top list. The coroutine handle also acts as an alive flag: OnDestroy
 * clears it, and callbacks that arrive after that drop their results.
 */
using System.Collections;
using System.Collections.Generic;
using RenmeNex;
using TapHeroPlayfabDataModel;
using UnityEngine;
using UnityEngine.UI;

namespace Telvano.TapHero
{
    public class RankingModalPanel : ModalPanel
    {
        public ScrollRect scroll;
        public GameObject RankingItemPrefab;
        public Image Panel;
        public GameObject Spacer;
        private Sprite _PanelImageGlobal;
        public Sprite PanelImageLocal;
        public GameObject WorldButtonOn;
        public GameObject LocalButtonOn;

        public MeshText WorldTemporal;
        public MeshText Ranking;
        public MeshText WorldOff;
        public MeshText WorldOn;
        public MeshText LocalOff;
        public MeshText LocalOn;
        public MeshText GoToTop;

        public GameObject PlayerItemArea;
        public GameObject GotoTopButton;
        public GameObject ScrollContent;

        private bool _global;
        /// <summary>
        /// The pooled rows for each list. Both share ScrollContent as parent, so showing one list
        /// means hiding every row of the other.
        /// </summary>
        private List<GameObject> topItemList;
        private List<GameObject> nearItemList;
        /// <summary>
        /// Both flags must be true before BoardLoaded shows anything. DisableItems resets them
        /// before each new request.
        /// </summary>
        private bool topLoaded;
        private bool nearLoaded;
        private RankingItem playeritem;
        public GameObject Loading;

        /// <summary>
        /// The scroll position that brings the player's row into view in the near list. It is
        /// computed by the near callback.
        /// </summary>
        private float centeredNormalizedPosition;

        private Coroutine m_PlayfabCoroutine;

        /// <summary>
        /// This empty override replaces the base Start, so all setup happens when InitPanel is
        /// called.
        /// </summary>
        protected override void Start()
        {
        }

        public void InitPanel()
        {
            // The panel's initial sprite is kept as the global image, because SetRankingModeGlobal
            // switches between it and PanelImageLocal.
            _PanelImageGlobal = Panel.sprite;
            UpdateLanguage();
            m_PlayfabCoroutine = StartCoroutine(SetItems());
        }

        public void SwitchWorldLocal()
        {
        }

        public void ShowNearPlayers()
        {
            // The pinned player row is hidden here because the player's own entry already sits
            // inside the near list.
            PlayerItemArea.SetActive(false);
            GotoTopButton.SetActive(true);
            foreach(GameObject c in topItemList)
            {
                c.SetActive(false);
            }

            foreach(GameObject o in nearItemList)
            { 
                RankingItem item = o.GetComponent<RankingItem>();
                // Only rows that a callback filled are shown. Leftover pooled rows stay hidden.
                if (!item.IsEmpty)
                {
                    o.SetActive(true);
                }
            }

            // Scrolls back to the player's row. ForceUpdateCanvases applies the layout change at
            // once instead of at the end of the frame.
            scroll.verticalNormalizedPosition = centeredNormalizedPosition;
            Canvas.ForceUpdateCanvases();

        }

        public void ShowTopPlayers()
        {
            PlayerItemArea.SetActive(true);
            GotoTopButton.SetActive(false);
            foreach (GameObject o in nearItemList)
            {
                o.SetActive(false);
            }

            foreach (GameObject o in topItemList)
            {
                RankingItem item = o.GetComponent<RankingItem>();
                if (!item.IsEmpty)
                {
                    o.SetActive(true);
                }
            }

            // A normalized position of 1 is the top of the scroll range.
            scroll.verticalNormalizedPosition = 1;
            Canvas.ForceUpdateCanvases();
        }

        private void SetRankingModeGlobal(bool isGlobal)
        {
            _global= isGlobal;
            PlayerItemArea.SetActive(true);
            GotoTopButton.SetActive(false);
            Spacer.SetActive(!isGlobal);
            if (isGlobal)
            {
                Loading.SetActive(true);
                // Old rows are cleared and both flags reset before the requests, so BoardLoaded
                // waits for both new responses.
                DisableItems();
                Panel.sprite = _PanelImageGlobal;
                
                // The two responses may arrive in either order. Each one calls BoardLoaded, and
                // only the second one passes its check.
                PlayfabManager.Instance.GetGlobalLeaderBoard(OnGlobalTopLeaderBoardLoaded);
                PlayfabManager.Instance.GetLocalLeaderBoard(OnGlobalNearLeaderBoardLoaded);
            }
            else
            {
                Loading.SetActive(true);
                DisableItems();
                Panel.sprite = PanelImageLocal;
            }
        }

        private void OnGlobalTopLeaderBoardLoaded(List<TapHeroLeaderboardEntry> leaderboard)
        {
            // After OnDestroy the handle is null, so a response that arrives late does not touch
            // destroyed rows.
            if (m_PlayfabCoroutine != null)
            {
                int i = 0;
                foreach (var entry in leaderboard)
                {
                    bool isPlayer = entry.PlayfabId.Equals(PlayfabManager.Instance.PlayfabId);

                    string playerName = entry.PlayerName;

                    // Position is zero-based, so the first entry is shown as rank 1 with the gold
                    // border. MaxHLvl - 1 becomes the avatar index, so a stored 0 gives -1 and the
                    // player avatar. Rows fill in the order the entries arrive.
                    topItemList[i].GetComponent<RankingItem>().SetValues(entry.Position + 1, playerName, entry.StatValue, entry.LeaderBoardExtraData.MaxHLvl - 1, isPlayer);
                    topItemList[i].GetComponent<RankingItem>().IsEmpty = false;
                    topItemList[i].GetComponent<RankingItem>().gameObject.SetActive(true);
                    i++;
                }

                topLoaded = true;
                BoardLoaded();
            }
        }

        private void OnGlobalNearLeaderBoardLoaded(List<TapHeroLeaderboardEntry> leaderboard)
        {
            if (m_PlayfabCoroutine != null)
            {
                int i = 0;
                // This stays 0 if the player is not in the returned board.
                int selfIndex = 0;

                foreach (var entry in leaderboard)
                {
                    bool isPlayer = entry.PlayfabId.Equals(PlayfabManager.Instance.PlayfabId);

                    string playerName = entry.PlayerName;

                    nearItemList[i].GetComponent<RankingItem>().SetValues(entry.Position + 1, playerName, entry.StatValue, entry.LeaderBoardExtraData.MaxHLvl - 1, isPlayer);
                    nearItemList[i].GetComponent<RankingItem>().IsEmpty = false;
                    nearItemList[i].GetComponent<RankingItem>().gameObject.SetActive(true);

                    if (isPlayer)
                    {
                        // The player's entry is also copied into the pinned row in PlayerItemArea,
                        // which ShowTopPlayers displays.
                        playeritem.SetValues(entry.Position + 1, entry.PlayerName, entry.StatValue, entry.LeaderBoardExtraData.MaxHLvl - 1, true);
                        playeritem.gameObject.SetActive(true);
                        selfIndex = i;
                    }
                    i++;
                }

                // Example: with 11 entries and the player at index 5, the position is 1 - 5/11 ≈
                // 0.55, near the middle. With the player first it is 1, the top.
                centeredNormalizedPosition = 1f - (float)selfIndex / (float)i;
                nearLoaded = true;
                BoardLoaded();
            }
        }

        private void BoardLoaded()
        {
            if(topLoaded && nearLoaded)
            {
                Loading.SetActive(false);
                ShowTopPlayers();
            }
        }

        public void ClosePressed()
        {
            SoundModel.Instance.Play(SoundEnum.Button);
            Destroy();
        }

        protected override void OnDestroy()
        {
            if (m_PlayfabCoroutine != null)
            {
                StopCoroutine(m_PlayfabCoroutine);
                m_PlayfabCoroutine = null;
            }
            base.OnDestroy();
        }

        protected override void UpdateLanguage()
        {
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(Ranking);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(WorldOff);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(WorldOn);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(LocalOff);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(LocalOn);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(GoToTop);
            Singleton<LocalizationModel>.Instance.LocalizeMeshText(WorldTemporal);
        }

        private IEnumerator SetItems()
        {
            // The pinned row is created first and hidden, together with its area, until the near
            // board finds the player.
            playeritem = Instantiate(RankingItemPrefab, PlayerItemArea.transform).GetComponent<RankingItem>();
            playeritem.SetValues(int.MaxValue, string.Empty, 0, -1, true);
            playeritem.gameObject.SetActive(false);
            PlayerItemArea.SetActive(false);

            topItemList = new List<GameObject>();
            nearItemList = new List<GameObject>();

            // Creates 100 top rows and 100 near rows, interleaved under the same ScrollContent,
            // each starting as an empty hidden placeholder.
            for (int i = 0; i < 100; i++)
            {
                RankingItem item = Instantiate(RankingItemPrefab, ScrollContent.transform).GetComponent < RankingItem > ();
                topItemList.Add(item.gameObject);

                item.SetValues(int.MaxValue, "loading...", 0, -1, false);
                playeritem.gameObject.SetActive(false);
                item.gameObject.SetActive(false);
                item.GetComponent<RankingItem>().IsEmpty = true;

                item = Instantiate(RankingItemPrefab, ScrollContent.transform).GetComponent<RankingItem>();
                nearItemList.Add(item.gameObject);

                item.SetValues(int.MaxValue, "loading...", 0, -1, false);
                playeritem.gameObject.SetActive(false);
                item.gameObject.SetActive(false);
                item.GetComponent<RankingItem>().IsEmpty = true;
                // Yields at i = 0, 10, …, 90, ten pauses in all, so the 200 instantiations spread
                // over several frames.
                if (i % 10 == 0)
                {
                    yield return 1;
                }
            }

            // The boards are requested only after both pools exist, because the callbacks index
            // straight into them.
            SetRankingModeGlobal(true);
        }

        private void DisableItems()
        {
            foreach (GameObject c in topItemList)
            {
                c.GetComponent<RankingItem>().IsEmpty = true;
                c.SetActive(false);
            }

            foreach (GameObject o in nearItemList)
            {
                o.GetComponent<RankingItem>().IsEmpty = true;
                o.SetActive(false);
            }

            topLoaded = false;
            nearLoaded = false;
        }
    }
}
