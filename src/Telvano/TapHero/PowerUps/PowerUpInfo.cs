/*
 * Holds one power-up's configured values plus its countdown. ActivatePowerUp loads ActiveTimer
 * from ActiveTime and hands the power-up to PowerUpModel, whose coroutine calls
 * DecreaseFromActiveTimer until IsPowerUpActivated turns false.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Telvano.TapHero
{
	public class PowerUpInfo
	{
		// PROPERTIES ====================================================================================================================
		public PowerUpID PowerUpID { get; protected set;}
		public int SkillID { get; protected set;}
		public ObscuredFloat Magnitude { get; protected set; }
		public ObscuredInt PurchaseCost { get; protected set; }
		public ObscuredDouble ActiveTime { get; protected set; }
		public ObscuredBool FlyingReward { get; protected set; }
		public ObscuredBool Video { get; protected set; }
		public ObscuredDouble Chance { get; protected set; }



		public ObscuredDouble ActiveTimer { get; protected set; }

		public bool IsPowerUpActivated() {
			return ActiveTimer > 0;
		}

		public bool ActivatePowerUp() {
			// A call while the timer is still above zero is refused, so this method never restarts
			// a running countdown.
			if (IsPowerUpActivated()) {
				UnityEngine.Debug.LogWarning("PowerUp " + PowerUpID + " seems to be active or unactivatable");
				return false;
			}
			ActiveTimer = ActiveTime;
			PowerUpModel.Instance.RunPowerUpModelTimer(this);
			return true;
		}

		/// <summary>
		/// PowerUpModel's timer calls this in steps of 0.25. An ActiveTime of 1.0 reaches 0 after
		/// four steps, which ends the loop because the active check is strictly greater than zero.
		/// </summary>
		public void DecreaseFromActiveTimer(double amount) {
			ActiveTimer = ActiveTimer - amount;
		}
		// ---------------------------------------------------------------------------------------------------------------------------------




		// INITIALIZATION ================================================================================================================

		public PowerUpInfo(PowerUpID powerUpID, int skillID, float magnitude, int purchaseCost, double activeTime, bool flyingReward, bool video, float chance) {
			this.PowerUpID = powerUpID;
			SkillID = skillID;
			Magnitude = magnitude;
			PurchaseCost = purchaseCost;
			ActiveTime = activeTime;
			FlyingReward = flyingReward;
			Video = video;
			Chance = chance;
			ActiveTimer = 0;
		}
		// ---------------------------------------------------------------------------------------------------------------------------
	}
}
