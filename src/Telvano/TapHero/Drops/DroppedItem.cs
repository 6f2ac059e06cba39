/*
 * Animates one collectible drop in two phases, driven from Update. While toBeCollected is true,
 * the item falls under gravity and bounces on a ground line chosen at random. Once Collect runs,
 * the item flies toward a HUD point that the subclass supplies, and the subclass learns of arrival
 * through FlownToItemCounter. Collect is reached either by a touch near the falling item or when
 * the auto-collect timer runs out. Subclasses must call Initialize to start the fall; until then
 * both toBeCollected and isFlying are false, so Update moves nothing, and the touch subscription
 * made in Awake is removed in OnDestroy.
 */
using System;
using UnityEngine;

namespace Telvano.TapHero
{
   public abstract class DroppedItem : MonoBehaviour
   {
      protected static float gravity = -100f;
      protected Vector3 velocity = Vector3.zero;

      protected int maxBounces = 4;
      /// <summary>
      /// RandomizeValues casts this float range to int, which truncates, so maxBounces is 3 or 4,
      /// and 5 only when the range returns its upper end exactly.
      /// </summary>
      protected Vector2 BouncesRange = new Vector2(3, 5);

      /// <summary>
      /// The y factors are negative, so a bounce turns downward speed into upward speed; the x
      /// factors only slow the sideways drift. Example: landing at a y speed of -10 rebounds at 2
      /// to 4.
      /// </summary>
      protected Vector2 BounceMinVelocity = new Vector2(0.3f, -0.2f);
      protected Vector2 BounceMaxVelocity = new Vector2(0.7f, -0.4f);
      protected float GravityModifier = 1f;

      protected Vector2 GravityModifierRange = new Vector2(0.85f, 1.15f);

      public ParticleSystem collectPS;
      public ParticleSystem flownPS;
      
      /// <summary>
      /// Counts down only while the item is falling and the value is positive; crossing zero calls
      /// Collect once.
      /// </summary>
      protected float autoCollectTimer;

      protected bool toBeCollected;
      protected bool isFlying;
      protected int bounceCount;

      protected Vector3 flyTargetPosition;
      protected Vector3 flyStartVelocity;
      protected float flySpeed;
      protected float flyTimer;

      protected Transform thisTransform;
      protected float GroundY;

      protected GameObject HitTextArea;

      protected bool m_TrickPlayer;

      private void Awake()
      {
         thisTransform = transform;
         TouchModel.s_touchBeginEvent += PlayerTouchHandler;
         isFlying = false;
         HitTextArea = GameObject.Find("HitTextAreaDrops");
      }

      private void Start()
      {
         // The landing line is fixed for this object's life; ItemFalling compares y against it
         // every frame.
         GroundY = UnityEngine.Random.Range(GameConsts.DroppedItemMinLandingPosition, GameConsts.DroppedItemMaxLandingPosition);
      }

      private void OnDestroy()
      {
         TouchModel.s_touchBeginEvent -= PlayerTouchHandler;
      }

      private void Update()
      {
         DropMagic();
      }

      private void OnEnable()
      {
         // Runs on each enable, after Awake and before Start, so every enable draws new bounce and
         // gravity values.
         RandomizeValues();
      }

      private void RandomizeValues()
      {
         maxBounces = (int)UnityEngine.Random.Range(BouncesRange.x, BouncesRange.y);
         GravityModifier = UnityEngine.Random.Range(GravityModifierRange.x, GravityModifierRange.y);
      }

      protected virtual void DropMagic()
      {
         // While toBeCollected is set, the item is still falling and can be tapped. After Collect
         // clears it, the flight branch runs, which does nothing unless isFlying is set.
         if (toBeCollected)
         {
            ItemFalling();
         }
         else
         {
            ItemCollecting();
         }
      }

      protected virtual void ItemFalling()
      {
         // Once y sits exactly on GroundY, the item gets no more movement or gravity, but the
         // auto-collect countdown below still runs.
         if (thisTransform.position.y > GroundY)
         {
            thisTransform.position += velocity * Time.deltaTime;
            if (thisTransform.position.y < GroundY)
            {
               if (bounceCount < maxBounces)
               {
                  //If the velocity is too low the maximum number of bounces will be decreased to the number made by this point.
                  // This is used to stop boucing when of items of any size are almost at a rest.
                  if (Mathf.Abs(velocity.y) < 2)
                  {
                     bounceCount = maxBounces;
                  }
                  Vector3 bouncePosition = thisTransform.position;
                  // Lifting the item just above the ground keeps the outer check true next frame,
                  // so the rebound can rise.
                  bouncePosition.y = GroundY + 0.001f;
                  thisTransform.position = bouncePosition;
                  bounceCount++;
                  velocity.y *= UnityEngine.Random.Range(BounceMinVelocity.y, BounceMaxVelocity.y);
                  velocity.x *= UnityEngine.Random.Range(BounceMinVelocity.x, BounceMaxVelocity.x);
               }
               else
               {
                  Vector3 position = thisTransform.position;
                  // Placing y exactly on GroundY fails the outer check from then on, which stops
                  // the item for good.
                  position.y = GroundY;
                  position.z = GroundY;
                  thisTransform.position = position;
               }
            }
            // Gravity is added after the move, so it first affects position on the next frame.
            velocity.y += gravity * GravityModifier * Time.deltaTime;
         }

         // A timer at or below zero means auto-collect was never armed or has already fired.
         if (autoCollectTimer <= 0)
         {
            return;
         }
         autoCollectTimer -= Time.deltaTime;
         if (autoCollectTimer > 0)
         {
            return;
         }
         Collect();
      }

      protected virtual void ItemCollecting()
      {
         if (!isFlying)
         {
            return;
         }
         // Speed grows each frame and is scaled by the same random factor used for gravity, so
         // items with a larger factor also fly in faster.
         flySpeed += GameConsts.DroppedItemFlyAcceleration * GravityModifier * Time.deltaTime;
         flyTimer += Time.deltaTime;
         // The flight ends when the squared distance is under 0.15 (about 0.39 units), when the
         // fly time runs out, or on low quality, which ends it on the first frame.
         if (Vector3.SqrMagnitude(flyTargetPosition - thisTransform.position) < 0.15f || flyTimer >= GameConsts.DroppedItemFlyTime || SettingsModel.Instance.IsLowQuality())
         {
            isFlying = false;
            FlownToItemCounter();
         }
         else
         {
            // Blends from the angled start velocity toward straight pursuit at the current speed.
            // Halfway through the fly time both weigh equally, so the path curves into the target.
            velocity = Vector3.Lerp(flyStartVelocity, (flyTargetPosition - thisTransform.position).normalized * flySpeed, flyTimer / GameConsts.DroppedItemFlyTime);
            thisTransform.position += velocity * Time.deltaTime;
         }
      }

      private void PlayerTouchHandler(int touchId, Vector3 position)
      {
         if (!toBeCollected)
         {
            return;
         }

         // Depth is ignored, so only distance in the screen plane counts; a tap within the square
         // root of 1.5 (about 1.22 units) collects the item.
         Vector3 delta = StageController.Instance.MainCamera.ScreenToWorldPoint(position) - transform.position;
         delta.z = 0;
         if (delta.sqrMagnitude >= 1.5f)
         {
            return;
         }

         Collect();
      }

      protected abstract Vector3 FlyToTargetHUDPosition { get; }

      protected void Initialize()
      {
         toBeCollected = true;
         // The z speed is zero, so the fall and bounces stay in the x-y plane.
         velocity = new Vector3(UnityEngine.Random.Range(GameConsts.DroppedItemVelocityMinX, GameConsts.DroppedItemVelocityMaxX), UnityEngine.Random.Range(GameConsts.DroppedItemVelocityMinY, GameConsts.DroppedItemVelocityMaxY), 0f);
         autoCollectTimer = GameConsts.AutoCollectTime;
         bounceCount = 0;
      }

      protected virtual void Collect()
      {
         toBeCollected = false;

         if(collectPS != null)
            collectPS.Play();

         // The particle plays even when no flight starts. Checking isFlying keeps a second tap or
         // the timer from restarting a flight already under way.
         if (isFlying || !gameObject.activeSelf)
         {
            return;
         }

         FlyToItemCounter();
         ShowHitText();
      }

      protected virtual void ShowHitText()
      {
         
      }

      protected virtual void FlyToItemCounter()
      {
         isFlying = true;
         velocity = Vector3.zero;
         flyTargetPosition = GetFlyToTargetPosition();
         // Rotates the direction about z by a random angle within plus or minus the spread, so
         // drops fan out before curving in.
         Vector3 flyDirection = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-GameConsts.DroppedItemSpread, GameConsts.DroppedItemSpread)) * (flyTargetPosition - thisTransform.position);
         flySpeed = GameConsts.DroppedItemStartSpeed;
         flyStartVelocity = flyDirection.normalized * flySpeed;
         flyTimer = 0f;
         velocity = flyStartVelocity;
      }

      protected abstract void FlownToItemCounter();

      protected Vector3 GetFlyToTargetPosition()
      {
         Vector3 loc = FlyToTargetHUDPosition;
         // Keeping the item's own z makes both the flight and the arrival distance lie purely in
         // the x-y plane.
         loc.z = transform.position.z;

         return loc;
      }
   }
}
