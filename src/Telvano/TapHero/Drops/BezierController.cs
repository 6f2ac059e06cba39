/*
 * Builds random cubic Bézier control points for drops flying across the screen and evaluates
 * points on those curves. Anchor points and random bands are worked out in world space from the
 * main camera's screen edges on Awake, and again whenever HeroesController raises its aspect-ratio
 * event, so every generator reads cached fields that must be initialized first. Diamonds and
 * fragments each get one four-point curve from their drop position to a HUD target. Flying rewards
 * get a ten-point chain of three joined cubic segments, which CalculateNextMoveBetweenPaths walks
 * by segment index. Gizmos show the bands and the last flying-reward points in the editor.
 */
using UnityEngine;
using DG.Tweening;

namespace Telvano.TapHero
{
	public class BezierController : Singleton<BezierController>
	{
		/// <summary>
		/// Z given to every generated control point except the caller's start and end positions.
		/// </summary>
		public static float SpawnZ = -5.0f;

		/// <summary>
		/// Distances in world units below and above the left anchor (a vertical band) and left and
		/// right of the top anchor (a horizontal band); the offsets shift the anchors themselves.
		/// Example: anchor y 0 with Min 1 and Max 2 gives a random y between -1 and 2.
		/// </summary>
		[Header("Diamonds")]
		public float MinLeftPositionDiamond;
		public float MaxLeftPositionDiamond;
		public float MinTopPositionDiamond;
		public float MaxTopPositionDiamond;
		public Vector3 LeftOffsetDiamond;
		public Vector3 TopOffsetDiamond;

		/// <summary>
		/// Same scheme for fragments: both bands are horizontal, around the top anchor shifted by
		/// FirstOffsetFragment and SecondOffsetFragment respectively.
		/// </summary>
		[Header("Fragments")]
		public float MinFirstPositionFragment;
		public float MaxFirstPositionFragment;
		public float MinSecondPositionFragment;
		public float MaxSecondPositionFragment;
		public Vector3 FirstOffsetFragment;
		public Vector3 SecondOffsetFragment;

		[Header("FlyingRewards")]
		public Transform MaxYPoint;
		public Transform MinYPoint;
		/// <summary>
		/// Random jitter ranges for flying-reward points, x for horizontal and y for vertical;
		/// several points use only a half or a quarter of them.
		/// </summary>
		public Vector2 MinRandomRange;
		public Vector2 MaxRandomRange;

		public Vector3 StartOffset;
		/// <summary>
		/// Last flying-reward array, kept only for OnDrawGizmos.
		/// </summary>
		private Vector3[] m_DebugFlyingRewardsControlPoints;

		[Header("Debugging")]
		public bool DrawDiamonds;
		public bool DrawFragments;
		public bool DrawFlyingRewards;

		private Vector3 m_ScreenLeftMiddlePositionDiamond;
		private Vector3 m_ScreenTopMiddlePositionDiamond;
		private Vector3 m_MinLeftPositionDiamond;
		private Vector3 m_MaxLeftPositionDiamond;
		private Vector3 m_MinTopPositionDiamond;
		private Vector3 m_MaxTopPositionDiamond;

		private Vector3 m_ScreenTopMiddlePositionFragment;
		private Vector3 m_ScreenTopMiddleFirstPositionFragment;
		private Vector3 m_ScreenTopMiddleSecondPositionFragment;
		private Vector3 m_MinFirstPositionFragment;
		private Vector3 m_MaxFirstPositionFragment;
		private Vector3 m_MinSecondPositionFragment;
		private Vector3 m_MaxSecondPositionFragment;

		private Vector3 m_ScreenMinDimension;
		private Vector3 m_ScreenHalfDimension;
		private Vector3 m_ScreenMaxDimension;
		private Vector3 m_ScreenQuarterDimensionLeftSide;
		private Vector3 m_ScreenQuarterDimensionRightSide;

		/// <summary>
		/// Initialize needs StageController.Instance.MainCamera to exist already, since every
		/// anchor comes from ScreenToWorldPoint.
		/// </summary>
		void Awake()
		{
			Initialize();
			// Subscribed so the anchors follow screen changes; OnDestroy removes the handler so
			// the static delegate stops calling a destroyed controller.
			HeroesController.AspectRatioUpdatedDelegate += InitializeAfterAspectRatioUpdated;
		}

		void OnDestroy()
		{
			HeroesController.AspectRatioUpdatedDelegate -= InitializeAfterAspectRatioUpdated;
		}

		private void InitializeAfterAspectRatioUpdated()
		{
			Initialize();
		}

		/// <summary>
		/// Recomputes all cached anchors; curves generated before a call keep their old points.
		/// </summary>
		public void Initialize()
		{
			InitDiamonds();
			InitFragments();
			InitScreenDimensions();
		}

		private void InitDiamonds()
		{
			// A screen x of 25 pixels and half the height (integer division, e.g. 1921 gives 960)
			// mark a point just inside the left edge; the z of 0 passed to ScreenToWorldPoint is
			// the distance from the camera.
			m_ScreenLeftMiddlePositionDiamond = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(25, Screen.height / 2, 0)) + LeftOffsetDiamond;
			m_ScreenTopMiddlePositionDiamond = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height - 25, 0)) + TopOffsetDiamond;

			// Min subtracts and Max adds, so positive inspector values widen the band on both
			// sides of the anchor.
			m_MinLeftPositionDiamond = m_ScreenLeftMiddlePositionDiamond - new Vector3(0, MinLeftPositionDiamond, 0.0f);
			m_MaxLeftPositionDiamond = m_ScreenLeftMiddlePositionDiamond + new Vector3(0, MaxLeftPositionDiamond, 0.0f);

			m_MinTopPositionDiamond = m_ScreenTopMiddlePositionDiamond - new Vector3(MinTopPositionDiamond, 0, 0.0f);
			m_MaxTopPositionDiamond = m_ScreenTopMiddlePositionDiamond + new Vector3(MaxTopPositionDiamond, 0, 0.0f);
		}

		private void InitFragments()
		{
			// Same top point as the diamond one but without an offset, so the two fragment anchors
			// differ from it only by their own offsets.
			m_ScreenTopMiddlePositionFragment = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height - 25, 0));
			m_ScreenTopMiddleFirstPositionFragment = m_ScreenTopMiddlePositionFragment + FirstOffsetFragment;
			m_ScreenTopMiddleSecondPositionFragment = m_ScreenTopMiddlePositionFragment + SecondOffsetFragment;

			m_MinFirstPositionFragment = m_ScreenTopMiddleFirstPositionFragment - new Vector3(MinFirstPositionFragment, 0, 0.0f);
			m_MaxFirstPositionFragment = m_ScreenTopMiddleFirstPositionFragment + new Vector3(MaxFirstPositionFragment, 0, 0.0f);

			m_MinSecondPositionFragment = m_ScreenTopMiddleSecondPositionFragment - new Vector3(MinSecondPositionFragment, 0, 0.0f);
			m_MaxSecondPositionFragment = m_ScreenTopMiddleSecondPositionFragment + new Vector3(MaxSecondPositionFragment, 0, 0.0f);
		}

		private void InitScreenDimensions()
		{
			// Each bound keeps its camera-derived x and z but takes its y from MinYPoint or
			// MaxYPoint, so the vertical limits follow scene markers rather than the screen.
			m_ScreenMinDimension = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 0));
			m_ScreenMinDimension = new Vector3(m_ScreenMinDimension.x, MinYPoint.position.y, m_ScreenMinDimension.z);

            m_ScreenHalfDimension = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height - (Screen.height / 4), 0));
            // Midpoint of the two markers: MinY -4 and MaxY 6 give (6 - -4)/2 + -4 = 1.
            m_ScreenHalfDimension = new Vector3(m_ScreenHalfDimension.x, ((MaxYPoint.position.y - MinYPoint.position.y) /2) + MinYPoint.position.y, m_ScreenHalfDimension.z);

            m_ScreenMaxDimension = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
			m_ScreenMaxDimension = new Vector3(m_ScreenMaxDimension.x, MaxYPoint.position.y, m_ScreenMaxDimension.z);

			m_ScreenQuarterDimensionLeftSide = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 4, Screen.height- (Screen.height / 8), 0));
			// y is seven eighths of MaxYPoint's y measured from zero (e.g. 8 - 8/8 = 7), not a
			// point between the two markers.
			m_ScreenQuarterDimensionLeftSide = new Vector3(m_ScreenQuarterDimensionLeftSide.x, MaxYPoint.position.y - (MaxYPoint.position.y / 8), m_ScreenQuarterDimensionLeftSide.z);

			m_ScreenQuarterDimensionRightSide = StageController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(Screen.width - Screen.width / 4, Screen.height - (Screen.height / 8), 0));
			m_ScreenQuarterDimensionRightSide = new Vector3(m_ScreenQuarterDimensionRightSide.x, MaxYPoint.position.y - (MaxYPoint.position.y / 8), m_ScreenQuarterDimensionRightSide.z);
		}

		/// <summary>
		/// Four points for one cubic curve: the start, a pull toward the left edge at a random
		/// height in the vertical band, a pull toward the top at a random x in the horizontal band,
		/// and the end, so the diamond swings left and then up to its target. Random.Range on
		/// floats may return either bound.
		/// </summary>
		public Vector3[] GenerateRandomControlPointsDiamond(Vector3 startPosition, Vector3 endPosition)
		{
			Vector3[] points = new Vector3[4];
			points[0] = startPosition;

			float rY = Random.Range(m_MinLeftPositionDiamond.y, m_MaxLeftPositionDiamond.y);
			float rX = Random.Range(m_MinTopPositionDiamond.x, m_MaxTopPositionDiamond.x);

			points[1] = new Vector3(m_ScreenLeftMiddlePositionDiamond.x, rY, SpawnZ);
			points[2] = new Vector3(rX, m_ScreenTopMiddlePositionDiamond.y, SpawnZ);
			points[3] = endPosition;

			return points;
		}

		/// <summary>
		/// Same layout as the diamond curve, but the first pull uses the second band and the second
		/// pull uses the first, so the curve bends toward the second offset before the first.
		/// </summary>
		public Vector3[] GenerateRandomControlPointsFragment(Vector3 startPosition, Vector3 endPosition)
		{
			Vector3[] points = new Vector3[4];
			points[0] = startPosition;

			float firstX = Random.Range(m_MinFirstPositionFragment.x, m_MaxFirstPositionFragment.x);
			float secondX = Random.Range(m_MinSecondPositionFragment.x, m_MaxSecondPositionFragment.x);

			points[1] = new Vector3(secondX, m_ScreenTopMiddleSecondPositionFragment.y, SpawnZ);
			points[2] = new Vector3(firstX, m_ScreenTopMiddleFirstPositionFragment.y, SpawnZ);
			points[3] = endPosition;

			return points;
		}

		/// <summary>
		/// True when the position lies inside the rectangle between the min and max bounds, edges
		/// included.
		/// </summary>
		private bool CheckIfInsideScreen(Vector3 position)
		{
			return !(position.x > m_ScreenMaxDimension.x || position.y > m_ScreenMaxDimension.y || position.x < m_ScreenMinDimension.x || position.y < m_ScreenMinDimension.y);
		}

		/// <summary>
		/// Ten points make three cubic segments that share endpoints at indices 3 and 6 ((10 - 4)/3
		/// + 1 = 3). The path starts one unit left of the left bound and ends one unit right of the
		/// right bound. On the way it passes near the top, the right edge, the bottom and the left
		/// edge, then runs across the top.
		/// </summary>
		public Vector3[] GenerateRandomControlPointsFlyingReward()
		{
			Vector3[] returnControlPoints;
			returnControlPoints = new Vector3[10];
			returnControlPoints[0] = new Vector3(m_ScreenMinDimension.x - 1.0f, m_ScreenHalfDimension.y + Random.Range(MinRandomRange.y * (1.0f / 4.0f), MaxRandomRange.y * (1.0f / 4.0f)), SpawnZ);
			returnControlPoints[1] = new Vector3(m_ScreenHalfDimension.x + Random.Range(MinRandomRange.x, MaxRandomRange.x), m_ScreenMaxDimension.y + Random.Range(MinRandomRange.y * (1.0f / 4.0f), MaxRandomRange.y * (1.0f / 4.0f)), SpawnZ);
			returnControlPoints[2] = new Vector3(m_ScreenMaxDimension.x + Random.Range(MinRandomRange.x * (1.0f/ 2.0f), 0.0f), m_ScreenHalfDimension.y + Random.Range(MinRandomRange.y , MaxRandomRange.y ), SpawnZ);
			returnControlPoints[3] = new Vector3(m_ScreenHalfDimension.x + Random.Range(MinRandomRange.x, MaxRandomRange.x), m_ScreenMinDimension.y + Random.Range(0.5f , MaxRandomRange.y), SpawnZ);
			returnControlPoints[4] = new Vector3(m_ScreenMinDimension.x + Random.Range(0.0f, MaxRandomRange.x), m_ScreenHalfDimension.y + Random.Range(MinRandomRange.y * (1.0f / 4.0f), MaxRandomRange.y), SpawnZ);
			returnControlPoints[5] = new Vector3(m_ScreenQuarterDimensionLeftSide.x + Random.Range(MinRandomRange.x * (1.0f / 2.0f), MaxRandomRange.x * (1.0f / 2.0f)), m_ScreenMaxDimension.y + Random.Range(MinRandomRange.y  * (1.0f / 4.0f), 0.0f), SpawnZ);
			returnControlPoints[6] = new Vector3(m_ScreenHalfDimension.x + Random.Range(MinRandomRange.x * (1.0f / 2.0f), MaxRandomRange.x * (1.0f / 2.0f)), m_ScreenMaxDimension.y + Random.Range(MinRandomRange.y  * (1.0f / 4.0f), 0.0f), SpawnZ);
			returnControlPoints[7] = new Vector3(m_ScreenQuarterDimensionRightSide.x + Random.Range(MinRandomRange.x * (1.0f / 2.0f), MaxRandomRange.x * (1.0f / 2.0f)), m_ScreenMaxDimension.y + Random.Range(MinRandomRange.y * (1.0f / 4.0f) , 0.0f), SpawnZ);
			returnControlPoints[8] = new Vector3(m_ScreenQuarterDimensionRightSide.x + Random.Range(MinRandomRange.x * (1.0f / 2.0f), MaxRandomRange.x * (1.0f / 2.0f)), m_ScreenMinDimension.y + Random.Range(0.0f, MaxRandomRange.y *(1.0f / 4.0f) ), SpawnZ);
			returnControlPoints[9] = new Vector3(m_ScreenMaxDimension.x + 1.0f, m_ScreenHalfDimension.y + Random.Range(MinRandomRange.y * (1.0f / 4.0f), MaxRandomRange.y * (1.0f / 4.0f)), SpawnZ);

			// Overwritten on each call, so the gizmos show only the most recent path.
			m_DebugFlyingRewardsControlPoints = returnControlPoints;

			return returnControlPoints;
		}


		/// <summary>
		/// Evaluates only the first four points; t is not clamped, so 0 gives controlPoints[0], 1
		/// gives controlPoints[3], and values past 1 continue beyond the end point.
		/// </summary>
		public Vector3 CalculateNextMove(float t, Vector3[] controlPoints)
		{
			return CalculateCubicBezierPoint(t, controlPoints[0], controlPoints[1], controlPoints[2], controlPoints[3]);
		}

		/// <summary>
		/// Returns Vector3.zero when the array length is not 4 + 3k or currentPath is not below the
		/// segment count. t runs from 0 to 1 inside the chosen segment, so walking the whole chain
		/// means stepping currentPath each time t reaches 1.
		/// </summary>
		public Vector3 CalculateNextMoveBetweenPaths(float t, Vector3[] controlPoints, int currentPath)
		{
			Vector3 nextPosition = Vector3.zero;
			int startAt = 0;
			int totalPaths = GetTotalPaths(controlPoints);

			if(CheckIfCanBezier(controlPoints.Length))
            {
				if(currentPath < totalPaths)
                {
					// Segments overlap by one point, so segment k starts at 3k: currentPath 2
					// gives startAt 6 and uses points 6 to 9.
					startAt = 4 * currentPath - currentPath;
					nextPosition = CalculateCubicBezierPoint(t, controlPoints[startAt], controlPoints[startAt + 1], controlPoints[startAt + 2], controlPoints[startAt + 3]);
				}
			} 

			return nextPosition;
		}

		public bool CheckIfCanBezier(int totalControlPoints)
        {
			bool canBezier = false;

            // Valid lengths are 4, 7, 10 and so on. The C# remainder keeps the sign, so length 1
            // also passes ((-3) % 3 is 0), but GetTotalPaths then returns 0 and no segment index
            // is accepted.
            if ((totalControlPoints - 4) % 3 == 0)
            {
				canBezier = true;
            }

			return canBezier;
		}

		public int GetTotalPaths(Vector3[] controlPoints)
        {
			int totalPaths = 0;

			if((controlPoints.Length - 4) % 3 == 0)
            {
				// Example: 10 points give (10 - 4)/3 + 1 = 3 segments; -1 marks an invalid length.
				totalPaths = ((controlPoints.Length - 4) / 3) + 1;
			} 
            else
            {
				totalPaths = -1;
            }

			return totalPaths;
        }

		/// <summary>
		/// Bernstein form of a cubic Bézier: the weights (1-t)³, 3(1-t)²t, 3(1-t)t² and t³ sum to
		/// 1, so t = 0.5 gives (p0 + 3p1 + 3p2 + p3)/8.
		/// </summary>
		private Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			float u = 1 - t;
			float tt = t * t;
			float uu = u * u;
			float uuu = uu * u;
			float ttt = tt * t;

			Vector3 next = uuu * p0;
			next+= 3 * uu * t * p1;
			next+= 3 * u * tt * p2;
			next+= ttt * p3;

			return next;
		}

		private void OnDrawGizmos()
		{
			// A zero vector stands for "not yet initialized", so nothing is drawn before
			// Initialize has run.
			if(m_ScreenLeftMiddlePositionDiamond != Vector3.zero && m_ScreenTopMiddlePositionDiamond != Vector3.zero && DrawDiamonds)
            {
				Gizmos.color = Color.blue;
				Gizmos.DrawSphere(m_ScreenLeftMiddlePositionDiamond, 0.25f);
				Gizmos.DrawLine(m_MinLeftPositionDiamond, m_MaxLeftPositionDiamond);
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(m_ScreenTopMiddlePositionDiamond, 0.25f);
				Gizmos.DrawLine(m_MinTopPositionDiamond, m_MaxTopPositionDiamond);
			}

			if (m_ScreenTopMiddlePositionFragment != Vector3.zero && DrawFragments)
			{
				Gizmos.color = Color.green;
				Gizmos.DrawSphere(m_ScreenTopMiddleFirstPositionFragment, 0.25f);
				Gizmos.DrawLine(m_MinFirstPositionFragment, m_MaxFirstPositionFragment);
				Gizmos.color = Color.magenta;
				Gizmos.DrawSphere(m_ScreenTopMiddleSecondPositionFragment, 0.25f);
				Gizmos.DrawLine(m_MinSecondPositionFragment, m_MaxSecondPositionFragment);
			}

			if (m_ScreenMinDimension != Vector3.zero && DrawFlyingRewards && m_DebugFlyingRewardsControlPoints != null)
			{
				float colorCount = 0.0f;
				// Integer division happens first: 10 points give 250/10 = 25, and times 0.01 that
				// is a red step of 0.25 per point, so later points are redder. The radius shrinks
				// by 0.015 per point, to 0.115 at index 9.
				float colorStep = (250 / m_DebugFlyingRewardsControlPoints.Length) * 0.01f;

				for (int i = 0; i < m_DebugFlyingRewardsControlPoints.Length; i++)
				{
					colorCount = i * colorStep;
					Gizmos.color = new Color(colorCount,0.0f,0.0f);
					Gizmos.DrawSphere(m_DebugFlyingRewardsControlPoints[i], 0.25f - (i*0.015f));
				}
			}
		}
	}
}
