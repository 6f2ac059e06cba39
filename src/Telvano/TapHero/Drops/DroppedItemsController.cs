/*
 * Spawns diamond and fragment drops from prefabs chosen by sorting layer. Large amounts are spread
 * over a bounded number of drop objects, so a big reward does not create one object per unit. The
 * distributed coroutines split an amount into equal shares, add the remainder to the last drop and
 * space the drops with real-time waits. Achievement diamonds go straight to the player model on
 * low quality; otherwise they drop one at a time while the achievements panel stays open.
 */
using System.Collections;
using UnityEngine;

namespace Telvano.TapHero
{
    public class DroppedItemsController : Singleton<DroppedItemsController>
    {
        public GameObject CoinPrefab;
        public GameObject CoinUIPrefab;

        //New prefabs for drops
        public GameObject DiamondPrefab;
        public GameObject DiamondUIPrefab;
        public GameObject DiamondUIModalPrefab;
        public GameObject FragmentPrefab;
        public GameObject FragmentUIPrefab;
        public GameObject FragmentUIModalPrefab;

        public Transform TopSpawnPosition;

        private void Awake()
        {
            m_instance = this;
        }

        public void ShowDiamond(Vector3 position, bool skipFirstSteps, SortingLayer dropLayer = SortingLayer.UIDrops, int value = 1)
        {
            DroppedDiamond diamond = null;
            // Layers not listed fall back to the world prefab.
            switch (dropLayer)
            {
                case SortingLayer.WorldDrops:
                    diamond = Instantiate(DiamondPrefab, position, Quaternion.identity).GetComponent<DroppedDiamond>();
                    break;
                case SortingLayer.UIDrops:
                    diamond = Instantiate(DiamondUIPrefab, position, Quaternion.identity).GetComponent<DroppedDiamond>();
                    break;
                case SortingLayer.UIModalsDrops:
                    diamond = Instantiate(DiamondUIModalPrefab, position, Quaternion.identity).GetComponent<DroppedDiamond>();
                    break;
                default:
                    diamond = Instantiate(DiamondPrefab, position, Quaternion.identity).GetComponent<DroppedDiamond>();
                    break;
            }

            diamond.Initialize(skipFirstSteps, value);
        }

        public float ShowDiamond(int amount, Vector3 spawnPosition, SortingLayer dropLayer = SortingLayer.UIDrops, int limit = 40)
        {
            StartCoroutine(SpawnDistributedDiamonds(amount, spawnPosition, limit, dropLayer));
            // Returns the drop count times 0.05, with the count capped at the limit: 10 gives 0.5,
            // and 100 with a limit of 40 gives 2.
            return amount <= limit ? amount * 0.05f : limit * 0.05f;
        }

        public void ShowFragmentTrick(double amount, Vector3 spawnPosition, bool skipFirstSteps,  int limit = 40, SortingLayer dropLayer = SortingLayer.UIDrops)
        {
            // Clamping to at least 1 keeps the split in SpawnDistributedFragments from dividing by
            // zero.
            if (amount < 1)
            {
                amount = 1;
            }
            StartCoroutine(SpawnDistributedFragments(amount, spawnPosition, skipFirstSteps, limit,  true, dropLayer));
        }

        public void ShowFragment(double amount, Vector3 spawnPosition, bool skipFirstSteps,  int limit = 40)
        {
            if (amount < 1)
            {
                amount = 1;
            }
            StartCoroutine(SpawnDistributedFragments(amount, spawnPosition, skipFirstSteps,  limit));
        }

        public void ShowFragment(Vector3 position, bool skipFirstSteps, double value = 1, bool trickPlayer = false, SortingLayer dropLayer = SortingLayer.UIDrops)
        {
            DroppedFragment fragment = null;
            switch (dropLayer)
            {
                case SortingLayer.WorldDrops:
                    fragment = Instantiate(FragmentPrefab, position, Quaternion.identity).GetComponent<DroppedFragment>();
                    break;
                case SortingLayer.UIDrops:
                    fragment = Instantiate(FragmentUIPrefab, position, Quaternion.identity).GetComponent<DroppedFragment>();
                    break;
                case SortingLayer.UIModalsDrops:
                    fragment = Instantiate(FragmentUIModalPrefab, position, Quaternion.identity).GetComponent<DroppedFragment>();
                    break;
                default:
                    fragment = Instantiate(FragmentPrefab, position, Quaternion.identity).GetComponent<DroppedFragment>();
                    break;
            }
            fragment.Initialize(skipFirstSteps, value, trickPlayer);
        }

        //GIVE DIAMONDS FROM ACHIEVEMENT
        public void GiveAchievementDiamonds(int count, Transform spawn)
        {
            // Low quality skips the drop animation and credits the diamonds and logs the currency
            // event at once.
            if (SettingsModel.Instance.IsLowQuality())
            {
                PlayerModel.Instance.AddDiamond(count);
                PlayerModel.Instance.FirebaseCurrencyEvents("Diamonds", count, "Achievement");
            }
            else
            {
                StartCoroutine(SpawnAchievementDiamonds(count, spawn));
            }
        }

        private IEnumerator SpawnAchievementDiamonds(int count, Transform spawn)
        {
            for (int i = 0; i < count;)
            {
                // The panel is checked again on each pass, so closing it midway hands the
                // remaining diamonds to the batched spawner.
                if (AchievementsPanel.Instance.gameObject.activeInHierarchy)
                {
                    PowerUpModel.Instance.UseDiamondPowerUp(1, spawn.position, true, SortingLayer.UIDrops, 1);
                    yield return new WaitForSecondsRealtime(0.1f);
                    i++;
                }
                else
                {
                    // Setting i to count ends the loop, and the rest go out as at most five drops.
                    // Example: 12 diamonds with the panel closed after 4 leaves 8, split as four
                    // drops of 1 and a last drop of 4.
                    StartCoroutine(SpawnDistributedDiamonds((count - i), spawn.position, 5, SortingLayer.UIDrops));
                    i = count;
                }
            }
        }

        private IEnumerator SpawnDistributedDiamonds(int total, Vector3 spawnPosition, int limit = 40, SortingLayer dropLayer = SortingLayer.UIDrops)
        {
            // Example: a total of 100 with a limit of 40 gives 40 drops, 39 of 2 and a last one of
            // 2 + 20 = 22, which sums back to 100.
            int maxDiamonds = total <= limit ? total : limit;
            int distributedDiamonds = total / maxDiamonds;
            int restDiamonds = total % maxDiamonds;
            for (int i = 0; i < maxDiamonds - 1; i++)
            {
                PowerUpModel.Instance.UseDiamondPowerUp(1, spawnPosition, true, dropLayer, distributedDiamonds);
                // The waits add up to about 0.05 seconds of real time for the whole batch and
                // ignore time scale. With a single drop, the loop body and its division by
                // maxDiamonds - 1 never run.
                yield return new WaitForSecondsRealtime(0.05f / (maxDiamonds - 1));
            }

            PowerUpModel.Instance.UseDiamondPowerUp(1, spawnPosition, true, dropLayer, (distributedDiamonds + restDiamonds));
        }

        private IEnumerator SpawnDistributedFragments(double total, Vector3 spawnPosition, bool skipFirstSteps, int limit = 40, bool trickPlayer = false, SortingLayer dropLayer = SortingLayer.UIDrops)
        {
            // The double total is truncated toward zero before splitting, so 2.7 is split as 2.
            int maxFragments = (int)total <= limit ? (int)total : limit;
            int distributedFragments = (int)total / maxFragments;
            int restFragments = (int)total % maxFragments;

            for (double i = 0; i < maxFragments - 1; i++)
            {
                ShowFragment(spawnPosition, skipFirstSteps, distributedFragments, trickPlayer, dropLayer);
                yield return new WaitForSecondsRealtime((float)(0.05f / (maxFragments - 1)));
            }
            ShowFragment(spawnPosition, skipFirstSteps, (distributedFragments + restFragments), trickPlayer, dropLayer);
        }
    }
}
