namespace Telvano.TapHero
{
    /// <summary>
    /// Information data for the equipment item.
    /// </summary>
    public class EquipmentInfo
    {
        /// <summary>
        /// Constructor for EquipmentInfo
        /// </summary>
        /// <param name="groupID">Group ID for equipment type</param>
        /// <param name="equipmentID">Equipment ID in the group</param>
        /// <param name="costumeID">Costume ID in the group</param>
        /// <param name="unlockType">Unlock type of the item</param>
        /// <param name="unlockCost">Unlock cost</param>
        /// <param name="unlocked">Flag if the item is unlocked</param>
        /// <param name="bonus">Item bonus value in percent</param>
        public EquipmentInfo(EquipmentGroupID groupID, int equipmentID, EquipmentCostumeID costumeID, EquipmentUnlockType unlockType, int unlockCost, bool unlocked, float bonus)
        {
            GroupID = groupID;
            EquipmentID = equipmentID;
            CostumeID = costumeID;
            UnlockType = unlockType;
            UnlockCost = unlockCost;
            IsUnlocked = unlocked;
            // IsNew is not set here, so every item starts as not new until SetToNew is called.
            Percent = bonus;
        }

        /// <summary>
        /// GroupID of the equipment item
        /// </summary>
        public EquipmentGroupID GroupID { get; private set; }

        /// <summary>
        /// ID of the equipment in the group defined. (Equipment -> Costume -> Bonus)
        /// </summary>
        public int EquipmentID { get; private set; }

        /// <summary>
        /// ID of the costume in group defined. (Equipment -> Costume -> Bonus)
        /// </summary>
        public EquipmentCostumeID CostumeID { get; private set; }

        /// <summary>
        /// Unlock type of the item.
        /// </summary>
        public EquipmentUnlockType UnlockType { get; private set; }

        /// <summary>
        /// Unlock cost of the item
        /// </summary>
        public int UnlockCost { get; private set; }

        /// <summary>
        /// A Flag that marks if the item is unlocked
        /// </summary>
        public bool IsUnlocked { get; private set; }

        /// <summary>
        /// A Flag that marks if the item is new
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// Equipment bonus value in percent
        /// </summary>
        public float Percent { get; private set; }

        /// <summary>
        /// Set the item as unlocked
        /// </summary>
        public void SetToUnlock()
        {
            // Only the flag changes here; no cost is deducted, IsNew is left as is and the
            // equipment model is not told.
            IsUnlocked = true;
        }

        /// <summary>
        /// Set the item as locked
        /// </summary>
        public void SetToLocked()
        {
            IsUnlocked = false;
        }

        /// <summary>
        /// Set the item as new and notify the equipment model.
        /// </summary>
        /// <param name="value">Flag value to be set</param>
        public void SetToNew(bool value)
        {
            // The model is notified on every call, even when the value has not changed, and it
            // receives only the group ID, not the equipment or costume ID. The model singleton
            // must be available before this is called.
            IsNew = value;
            Singleton<EquipmentModel>.Instance.ModifyNewEquipment(GroupID, value);
        }
    }
}
