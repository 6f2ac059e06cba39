/*
 * A pool for hit drop text objects whose scene instance can be reached statically. Instance
 * returns the cached reference, or looks up a scene object named "HitDropTextPooling" and takes
 * its component, which gives null if it is missing.
 */
using UnityEngine;

namespace Telvano.TapHero
{
	public class HitDropTextPooling : ObjectPooling
	{
		public static HitDropTextPooling s_instance;

		public static HitDropTextPooling Instance
		{
			get 
			{ 
				if(s_instance == null)
				{
					GameObject hitDropTextPoolingObject = GameObject.Find("HitDropTextPooling");
					
					if(hitDropTextPoolingObject != null)
					{
						s_instance = hitDropTextPoolingObject.GetComponent<HitDropTextPooling>();
					}
				}
				
				return s_instance; 
			}
		}

		protected override void Awake()
		{
			base.Awake();
			// Set after base.Awake has created the pool lists, so the static reference only points
			// at a pool that is ready to use.
			s_instance = this;
		}
	}
}
