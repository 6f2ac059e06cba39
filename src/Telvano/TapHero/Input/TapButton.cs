/*
 * Turns a touch that starts inside the tap area into a tap attack and its effect, and turns a held
 * touch into repeated attacks. Awake subscribes to game-load and aspect-ratio events. Only after
 * the game has loaded does InitTouch attach the touch-begin handler. The hold handlers are
 * attached only through EnableHoldButton. Taps and holds share one cooldown timer, which Update
 * counts down. Resize scales a pivot object so the collider reaches either a mid or a bottom
 * marker; the two scales are measured lazily on first use and measured again after an aspect-ratio
 * change.
 */
using System;
using UnityEngine;
using Telvano.TapHero;

//<summary>
//Turns taps in the tappable area into attacks
//</summary>
namespace Telvano.TapHero
{
	public class TapButton : Singleton<TapButton> 
	{
		// Cooldown, in seconds
		private float m_touchCooldown = 0.04f;
		/// <summary>
		/// Overwritten by InitializeGameVars with 1 / PowerHoldingHitCount, so 10 hits per second
		/// gives 0.1 s between hold attacks.
		/// </summary>
		private float m_holdCooldown = 0.1f;
		/// <summary>
		/// Shared by both handlers, so a tap also delays the next hold attack and the reverse; an
		/// attack is allowed again once Update brings it to zero or below.
		/// </summary>
		private float m_cooldownTimer = 0;
		private bool m_IsActive = true;

        public BoxCollider TouchCollider;

		/* Resize variables */

		[Tooltip("AutoAdapt precision for tap area. Lower value means higher precision")]
		public float ResizePrecision = 0.05f; /* Min value for resize collider */

        public GameObject PivotObject;
		private bool m_Initialized = false;
		private Collider m_Collider;
		public GameObject TopTapAreaResize = null;
		public GameObject MidTapAreaResize = null;
		public GameObject BotTapAreaResize = null;
		/// <summary>
		/// Measured by CalculateMidAndBottomDimensions and applied by Resize; both keep the pivot's
		/// current x scale and set only y.
		/// </summary>
		private Vector3 m_BottomScale;
		private Vector3 m_MidScale;
		private bool m_testAutoTapIsOn = false;
		private float m_testAutoTapTimer = 0;

		/// <summary>
		/// Last touch point in world space, kept only for the debug ray drawn in LateUpdate.
		/// </summary>
		private Vector3 origin = Vector3.zero;
		private Vector3 direction = Vector3.forward;

		void Awake()
		{
			Singleton<TapButton>.m_instance = this;
			m_Collider = GetComponent<Collider>();

			GameController.GameLoadedDelegate += InitializeGameVars;
			// The touch-begin handler is attached here rather than in Awake, so taps made before
			// the game finishes loading are ignored.
			GameController.GameLoadedDelegate += InitTouch; 
            HeroesController.AspectRatioUpdatedDelegate += InitializeAfterAspectRatioUpdated;
		}

		void OnDestroy()
		{
			TouchModel.s_touchBeginEvent -= PlayerTouchHandler;
			TouchModel.s_touchMoveEvent -= PlayerHoldTouchHandler;
			TouchModel.s_touchEndEvent -= PlayerReleasedTouchHandler;
			GameController.GameLoadedDelegate -= InitTouch; 
			GameController.GameLoadedDelegate -= InitializeGameVars;
            HeroesController.AspectRatioUpdatedDelegate -= InitializeAfterAspectRatioUpdated;

         }

         private void InitTouch()
         {
            TouchModel.s_touchBeginEvent += PlayerTouchHandler;
         }

		public void InitializeGameVars()
		{
			m_holdCooldown = 1f / GameVarsModel.PowerHoldingHitCount;
		}

		private void Initialize()
		{
			InitResizeDimensions();
			m_Initialized = true;
		}

		private void InitResizeDimensions()
		{


			// The two-argument Vector3 sets z to 0. The pivot starts level with the top marker
			// before it is stretched downward.
			PivotObject.transform.position = new Vector3(PivotObject.transform.position.x, TopTapAreaResize.transform.position.y);

			CalculateMidAndBottomDimensions();
		}

		/// <summary>
		/// Grows the pivot's y scale in ResizePrecision steps until the collider's lower edge drops
		/// below the bottom marker, with a limit of 1000 steps. The first scale whose lower edge
		/// reaches the mid marker becomes m_MidScale. If the mid marker is never reached,
		/// m_MidScale stays Vector3.zero.
		/// </summary>
		private void CalculateMidAndBottomDimensions()
		{
			float precision = ResizePrecision;
			int iterations = 0;

			m_MidScale = Vector3.zero;
			do
			{
				PivotObject.transform.localScale = new Vector3(PivotObject.transform.localScale.x, precision);
				if (m_Collider.bounds.min.y <= MidTapAreaResize.transform.position.y && m_MidScale == Vector3.zero)
					m_MidScale = new Vector3(PivotObject.transform.localScale.x, precision);
				precision += ResizePrecision;

				if (++iterations >= 1000) //safeBreak timer
				{
					break;
				}
			} while (m_Collider.bounds.min.y > BotTapAreaResize.transform.position.y);

			// precision has already been advanced past the last scale applied. For example, if the
			// loop stops after applying 0.15, precision is 0.20 and this stores 0.15.
			m_BottomScale = new Vector3(PivotObject.transform.localScale.x, precision - ResizePrecision);
		}

		void Update()
		{
			if (m_cooldownTimer > 0)
			{
				m_cooldownTimer -= Time.deltaTime;
			}

			if (m_testAutoTapIsOn)
			{
				m_testAutoTapTimer -= Time.deltaTime;
				if (m_testAutoTapTimer <= 0)
				{
					// Each axis spans -1 to 1; y is shifted up by 1.62. A new point is chosen
					// every 0.05 s, ignoring the tap cooldown.
					Vector3 randomTapPoint = new Vector3(((UnityEngine.Random.value - 0.5f) * 2f), ((UnityEngine.Random.value - 0.5f) * 2f) + 1.62f);
					Singleton<PlayerController>.Instance.DoTapAttack(randomTapPoint, false);
					Singleton<TapFXController>.Instance.ShowSimpleTap(randomTapPoint);
					m_testAutoTapTimer = 0.05f;
				}
			}
		}
		void LateUpdate()
		{
			Debug.DrawRay(origin, direction * 100, Color.red);
		}


		/// <summary>
		/// This handler responds to player's touch in the tappable space
		/// </summary>
		/// <param name="position">Position, in screen coordinates, of the touch</param>
		private void PlayerTouchHandler(int touchId, Vector3 position)
		{
			if (m_cooldownTimer > 0 /*cooldown*/|| !m_IsActive)
			{
				return;
			}

			// Conversion to World Point. Because it happens frame perfect, it needs to be up to date.
			Vector3 touchPos = Singleton<StageController>.Instance.MainCamera.ScreenToWorldPoint(position);
			// Fixes the ray start at z = -50 so that the forward ray of 100 units reaches the
			// colliders in front of it.
			touchPos.z = -50;

			origin = touchPos;

			// Option overlays block the tap
			int touchLayerMask = 1;
			// A tap is ignored while any modal panel is open or the shop panel is active. The
			// raycast only tests layer mask 1, and only a hit on TouchCollider counts.
			bool clickableLayers = ModalPanelModel.AllPanels.Count > 0;
			clickableLayers = clickableLayers || Singleton<ShopPanel>.Instance.gameObject.activeSelf; // shop panel is not a modal

			if (!clickableLayers)
			{
				RaycastHit hit;
				if (Physics.Raycast(touchPos, Vector3.forward, out hit, 100, touchLayerMask))
				{
					if (hit.collider == TouchCollider)
					{
						// Do the attack
						Singleton<PlayerController>.Instance.DoTapAttack(hit.point, true);
						Singleton<TapFXController>.Instance.ShowSimpleTap(hit.point);
						m_cooldownTimer = m_touchCooldown;
					}
				}
			}
		}

		/// <summary>
		/// This handler responds to player's held touch in the tappable space
		/// </summary>
		/// <param name="position">Position, in screen coordinates, of the touch</param>
		private void PlayerHoldTouchHandler(int touchId, Vector3 position)
		{
			if (m_cooldownTimer > 0 /*cooldown*/|| !m_IsActive)
			{
				return;
			}

			Singleton<PlayerController>.Instance.DoTapAttack(Vector3.zero, false);
			
			// No position is passed, so hold attacks show no tap effect.
			m_cooldownTimer = m_holdCooldown;
		}

		private void PlayerReleasedTouchHandler(int touchId, Vector3 position)
		{
			
		}

		public void EnableHoldButton(bool isEnabled)
		{
			if (isEnabled == true)
			{
				// Unlike EnableTouchHandler, this does not remove the handlers first, so each call
				// with true adds another subscription.
				TouchModel.s_touchMoveEvent += PlayerHoldTouchHandler;
				TouchModel.s_touchEndEvent += PlayerReleasedTouchHandler;
			}
			else
			{
				TouchModel.s_touchMoveEvent -= PlayerHoldTouchHandler;
				TouchModel.s_touchEndEvent -= PlayerReleasedTouchHandler;
			}
		}

		public void EnableTouchHandler(bool enable)
		{
			if (enable)
			{
				// Removing before adding keeps at most one subscription however often this is
				// called.
				TouchModel.s_touchBeginEvent -= PlayerTouchHandler;
				TouchModel.s_touchBeginEvent += PlayerTouchHandler;
			}
			else
			{
				TouchModel.s_touchBeginEvent -= PlayerTouchHandler;
			}
		}

		public void TestAutoTap(bool on)
		{
			m_testAutoTapIsOn = on;
		}

		public void Resize(bool status)
		{
			if (!m_Initialized)
				Initialize();

			// Initialization is lazy because the markers' positions are needed; true selects the
			// mid scale and false the bottom scale.
			PivotObject.transform.localScale = status ? m_MidScale : m_BottomScale;
		}

		public void Enabled(bool status)
		{
			m_IsActive = status;
		}

		public void InitializeAfterAspectRatioUpdated() 
		{
            m_Initialized = false;
            Initialize();
        }
	}
}
