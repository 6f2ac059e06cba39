/*
 * Pool of critical-hit text objects exposed as a singleton: Awake registers the component as the
 * instance after the base pool setup, and Instance falls back to finding it by object name if read
 * before that.
 */
using UnityEngine;

namespace Telvano.TapHero
{
    public class HitCriticalTextPooling : ObjectPooling
    {

        #region Singleton
        /// <summary>
		/// Instance of this component.
		/// </summary>
        public static HitCriticalTextPooling s_instance;


        /// <summary>
		/// Return the instance of this component.
		/// </summary>
        public static HitCriticalTextPooling Instance
        {
            get
            {
                // Returns null when no object named HitCriticalTextPooling exists or it lacks this
                // component.
                if (s_instance == null)
                {
                    GameObject go = GameObject.Find("HitCriticalTextPooling");
                    if (go != null)
                    {
                        s_instance = go.GetComponent<HitCriticalTextPooling>();
                    }
                }

                return s_instance;
            }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();
            s_instance = this;
        }


    }
}
