/*
 * Pool for plain hit texts, reachable statically. Instance falls back to a scene lookup of the
 * object named "HitTextPooling" when Awake hasn't yet stored it, and returns null if none exists.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class HitTextPooling : ObjectPooling
	{
		public static HitTextPooling s_instance;

		public static HitTextPooling Instance
		{
			get 
			{ 
				if(s_instance == null)
				{
					GameObject hitTextPoolingObject = GameObject.Find("HitTextPooling");
					
					if(hitTextPoolingObject != null)
					{
						s_instance = hitTextPoolingObject.GetComponent<HitTextPooling>();
					}
				}
				
				return s_instance; 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			s_instance = this;
		}
	}
}
