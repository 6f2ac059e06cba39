using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Telvano.TapHero
{
	/// <summary>
	/// The enemy being fought: its kind and its hit points (StageModel spawns and damages it).
	/// </summary>
	public class EnemyInfo
	{
		public EnemyType EnemyType { get; private set; }
		public ObscuredDouble MaxHP { get; private set; }
		public ObscuredDouble CurrentHP { get; private set; }

		public bool IsBoss { get { return EnemyType == EnemyType.Boss; } }
		public bool IsPinhata { get { return EnemyType == EnemyType.Pinhata; } }
		public bool IsDead { get { return CurrentHP <= 0; } }

		public EnemyInfo(double hp, EnemyType enemyType)
		{
			EnemyType = enemyType;
			MaxHP = hp;
			CurrentHP = hp;
		}

		/// <summary>
		/// Takes the damage; the hit points never go below zero.
		/// </summary>
		public void Damage(double damage)
		{
			CurrentHP = Math.Max(0, CurrentHP - damage);
		}
	}
}
