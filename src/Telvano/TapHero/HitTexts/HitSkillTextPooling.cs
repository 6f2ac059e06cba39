/*
 * A pool for skill hit texts that can be reached statically. Instance uses the reference set in
 * Awake, or falls back to finding an active scene object named "HitSkillTextPooling"; it is null
 * if there is none.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class HitSkillTextPooling : ObjectPooling
	{
		public static HitSkillTextPooling s_instance;

		public static HitSkillTextPooling Instance
		{
			get 
			{ 
				if(s_instance == null)
				{
					GameObject hitSkillTextPoolingObject = GameObject.Find("HitSkillTextPooling");
					
					if(hitSkillTextPoolingObject != null)
					{
						s_instance = hitSkillTextPoolingObject.GetComponent<HitSkillTextPooling>();
					}
				}
				
				return s_instance; 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Assigned after base.Awake so that the pool lists exist before anything reaches the
			// pool through Instance.
			s_instance = this;
		}
	}
}
