/*
 * Pools the coins that drop during play and credits gold when they reach the gold HUD area.
 * PreloadCoins fills a static queue with inactive coins and must run before ShowCoin. ShowCoin
 * takes coins from that queue and tracks live ones in a static list capped at MAX_NUMBER_OF_COINS.
 * Offline gold is handled as separately instantiated coins that are either collected at once or
 * placed at the top spawn point. Credited coins wait one second for their particle effect and go
 * back to the queue; offline coins are destroyed instead. CollectAllStageCoins credits every live
 * coin at once without that delay.
 */
using UnityEngine;
using Telvano.TapHero;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

namespace Telvano.TapHero
{
    public class DroppedCoin : DroppedItem
    {
        /// <summary>
        /// Size of the preloaded pool and the cap on coins in activeCoins; reaching it makes
        /// ShowCoin credit the oldest coin to make room.
        /// </summary>
        private static int MAX_NUMBER_OF_COINS = 40;
        private static bool SILVER = false;

        private static Queue<DroppedCoin> scriptQueue;
        public bool ShowHitDropText = true;
        private static List<DroppedCoin> activeCoins;

        /// <summary>
        /// Shared by all coins: one "Coins" parent object, created lazily by either entry point.
        /// </summary>
        private static GameObject m_coinParent;
        /// <summary>
        /// Each preload iteration overwrites it, so it ends up holding the last preloaded coin's
        /// sprite renderer.
        /// </summary>
        private static Renderer m_renderer;

        private double coinValue = 0.0;
        private Vector3 m_CoinHUD;
        private bool m_OfflineGold = false;

		protected override Vector3 FlyToTargetHUDPosition
        {
            get
            {
                // Zero means GoldArea has not been looked up yet; after the first find the
                // position is cached per coin.
                if (m_CoinHUD == Vector3.zero)
                {
                    m_CoinHUD = GameObject.Find("GoldArea").transform.position;
                }
                return m_CoinHUD;
            }
        }
		

		public static void PreloadCoins()
        {
            scriptQueue = new Queue<DroppedCoin>();
            activeCoins = new List<DroppedCoin>();

            if (m_coinParent == null)
            {
                m_coinParent = new GameObject("Coins");
            }
            for (int i = 0; i < MAX_NUMBER_OF_COINS; i++)
            {
                // Created at the off-screen position and then deactivated, so pooled coins are
                // neither visible nor updating until ShowCoin takes them.
                DroppedCoin script = Instantiate(Singleton<DroppedItemsController>.Instance.CoinPrefab, GameConsts.POSITION_OFF_SCREEN, Quaternion.identity).GetComponent<DroppedCoin>();
                if (script != null)
                {
                    script.gameObject.SetActive(false);
                    script.gameObject.transform.parent = m_coinParent.transform;
                    scriptQueue.Enqueue(script);
                    m_renderer = script.transform.Find("CoinSprite").GetComponent<Renderer>();
                }
            }
        }

        public static void ShowCoin(double value, Vector3 position, bool offlineGold = false)
        {

            if (m_coinParent == null)
            {
                m_coinParent = new GameObject("Coins");
            }
            // Offline gold skips the cap. Otherwise the oldest live coin (index 0, since coins are
            // appended) is credited now and starts its return to the pool.
            if (DroppedCoin.activeCoins.Count >= DroppedCoin.MAX_NUMBER_OF_COINS && !offlineGold)
            {
                DroppedCoin coin = DroppedCoin.activeCoins[0];
                DroppedCoin.activeCoins.RemoveAt(0);
                coin.FlownToItemCounter();
            }
            DroppedCoin script;
            // Count > 1 leaves at least one coin in the queue; with one or none left, or for
            // offline gold, a new coin is instantiated instead.
            if (DroppedCoin.scriptQueue.Count > 1 && !offlineGold)
            {
                script = DroppedCoin.scriptQueue.Dequeue();

                if (script == null)
                {
                    return;
                }
                script.transform.position = position;
            }
            else
            {
                if(offlineGold && !Singleton<SettingsModel>.Instance.IsLowQuality())
                {
                    // Offline gold in normal quality uses the UI prefab; low quality falls back to
                    // the regular coin prefab.
                    script = Instantiate(Singleton<DroppedItemsController>.Instance.CoinUIPrefab, position, Quaternion.identity).GetComponent<DroppedCoin>();
                }
                else
                {
                    script = Instantiate(Singleton<DroppedItemsController>.Instance.CoinPrefab, position, Quaternion.identity).GetComponent<DroppedCoin>();
                }
                
                if (script == null)
                {
                    return;
                }
                script.gameObject.transform.parent = m_coinParent.transform;
                // Only new coins set the flag, and Requeue destroys flagged coins instead of
                // enqueueing them, so every pooled coin already has it false.
                script.m_OfflineGold = offlineGold;
            }
            script.Initialize();
            script.gameObject.SetActive(true);
            // Re-enabled because crediting hides the sprite renderer.
            script.transform.Find("CoinSprite").GetComponent<Renderer>().enabled = true;
            script.coinValue = value;

            // Offline coins never enter activeCoins, so neither the cap nor CollectAllStageCoins
            // touches them.
            if (offlineGold && !Singleton<SettingsModel>.Instance.IsLowQuality())
            {
                script.Collect();
            }
            else if (offlineGold && Singleton<SettingsModel>.Instance.IsLowQuality())
            {
                script.transform.position = Singleton<DroppedItemsController>.Instance.TopSpawnPosition.position + new Vector3(0, 0.5f);
            }
            else
            {
                DroppedCoin.activeCoins.Add(script);
            }
        }

		protected override void Collect()
		{
			base.Collect();

            Vector3 thisCoinPosition = thisTransform.position;
            thisCoinPosition.y += 2.0f * UnityEngine.Random.value;
            thisCoinPosition.z += -1.0f;
		}

        protected override void ShowHitText()
        {
            base.ShowHitText();

            if (ShowHitDropText)
            {
                // Shows the value scaled by GameVarsModel.UIMultiplier in short form; the stored
                // coinValue itself stays unscaled.
                HitText text = HitDropTextPooling.Instance.GetAvailable().GetComponent<HitText>();
                text.transform.localScale = Vector3.one;
                text.transform.position = this.transform.position;
                text.Initialize(Utils.ShowDoubleInShortString(coinValue * GameVarsModel.UIMultiplier));
            }
        }

        protected override void FlownToItemCounter()
        {
            // Remove does nothing when ShowCoin already took the coin out of the list for the cap;
            // the coin goes back to the pool only after WaitFlownEffectEnd.
            activeCoins.Remove(this);
            Singleton<PlayerModel>.Instance.AddGold(coinValue);
            SoundModel.Instance.Play(SoundEnum.Coin);
            this.flownPS.Play();
            this.transform.Find("CoinSprite").GetComponent<Renderer>().enabled = false;
            base.StartCoroutine(this.WaitFlownEffectEnd());
        }

		public static void CollectAllStageCoins()
		{
			// Requeue only touches scriptQueue, so activeCoins is not modified during the foreach
			// and is cleared afterwards. No sound or particle plays on this path.
			foreach (var item in activeCoins)
			{
				Singleton<PlayerModel>.Instance.AddGold(item.coinValue);
				item.coinValue = 0.0;

				if(item != null)
				{
					item.transform.Find("CoinSprite").GetComponent<Renderer>().enabled = false;
					item.Requeue();
				} 
                else
                {
                    UnityEngine.Debug.LogError("[NULL AL RECOGER MONEDAS]: Esto no debería de haber pasado");
                }
			}

			activeCoins.Clear();
		}

		IEnumerator WaitFlownEffectEnd()
        {
            // The one-second wait lets flownPS play while the sprite is hidden; the coin then gets
            // its sprite back and a zero value before returning to the pool.
            yield return new WaitForSeconds(1.0f);

            activeCoins.Remove(this);
            this.transform.Find("CoinSprite").GetComponent<Renderer>().enabled = true;
            this.coinValue = 0.0;
            this.Requeue();
        }

        private void Requeue()
        {
            if (m_OfflineGold)
            {
                Destroy(this.gameObject);
            }
            else
            {
                this.gameObject.SetActive(false);
                this.transform.position = GameConsts.POSITION_OFF_SCREEN;
                scriptQueue.Enqueue(this);
            }
        }

    }
}
