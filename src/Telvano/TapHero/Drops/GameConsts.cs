using UnityEngine;

namespace Telvano.TapHero
{
    /// <summary>
    /// Fixed values of the game world: the camera and how dropped items fall, fly and get collected.
    /// </summary>
    public static class GameConsts
    {
        #region Camera

        public const float CameraOrthographicSize = 6.4f;
        public const float CameraOrthographicSizeiPad = 7.2f;

        /// <summary>
        /// Whether the camera was widened for an iPad's aspect; the phone layout is the one used.
        /// </summary>
        public static readonly bool iPadCameraScaled = false;

        #endregion

        #region Dropped items

        /// <summary>
        /// Where pooled items wait while unused.
        /// </summary>
        public static readonly Vector3 POSITION_OFF_SCREEN = new Vector3(0f, -100f, 0f);

        // Ground line the items land on (world Y)
        public const float DroppedItemMinLandingPosition = -3.2f;
        public const float DroppedItemMaxLandingPosition = -2.6f;

        // Launch velocity out of the enemy (gravity is -100 in DroppedItem)
        public const float DroppedItemVelocityMinX = -4f;
        public const float DroppedItemVelocityMaxX = 4f;
        public const float DroppedItemVelocityMinY = 15f;
        public const float DroppedItemVelocityMaxY = 25f;

        /// <summary>
        /// Seconds an item lies on the ground before it collects itself.
        /// </summary>
        public const float AutoCollectTime = 3f;

        // Flight to the counter on the HUD
        public const float DroppedItemSpread = 60f;
        public const float DroppedItemStartSpeed = 8f;
        public const float DroppedItemFlyAcceleration = 30f;
        public const float DroppedItemFlyTime = 0.75f;

        #endregion
    }
}
