/*
 * Drives a three-card carousel: horizontal drags move three UI textures along fixed paths between
 * a left, front and right point, with a top waypoint on the right-to-left path. On release the
 * cards tween to the end of the step the drag had reached, and the card now in front is reported
 * to a Lua script. SetScaleRange and SetPositions fill the path and scale arrays and must run
 * before any drag. OnDragStart caches the textures, OnDrag turns drag direction into an index that
 * Move maps to positions and scales, and ResetDepth reorders drawing by height. OnDragEnd records
 * each card's new role in the mObjMove fields, and SetLastDepth makes those roles the targets for
 * the next drag.
 */
using UnityEngine;

public class UIDragChoose : MonoBehaviour {

	/// <summary>
	/// Cards in their roles for the current drag: at index 0 Move puts A on the left point, B on
	/// the front and C on the right. SetLastDepth reassigns these after each release.
	/// </summary>
	public Transform mObjTargetA;
	public Transform mObjTargetB;
	public Transform mObjTargetC;
	
	/// <summary>
	/// Roles computed in OnDragEnd: the card that ended at the left (A), the front (B) and the
	/// right (C). They are null until the first completed drag, which is why OnDragStart and
	/// SetLastDepth check A before copying.
	/// </summary>
	Transform mObjMoveA;
	Transform mObjMoveB;
	Transform mObjMoveC;

	/// <summary>
	/// Textures of the three targets, refreshed in OnDragStart and SetLastDepth. ResetDepth reads
	/// their heights and writes their depths, so OnDragStart must run before OnDrag.
	/// </summary>
	UITexture mSpriteA;
	UITexture mSpriteB;
	UITexture mSpriteC;

	/// <summary>
	/// Paths filled by SetPositions: track A runs left to front, track B front to right, and track
	/// C right to top to left. Track C therefore has a midpoint and is walked in two halves.
	/// </summary>
	private Vector2[] vtTrackA;
	private Vector2[] vtTrackB;
	private Vector2[] vtTrackC;
	
	/// <summary>
	/// Scale pairs from SetScaleRange, indexed like the tracks: A grows from min to max as a card
	/// reaches the front, B shrinks back, and C stays at min. Only x and y are interpolated; z
	/// keeps the card's current value.
	/// </summary>
	private Vector3[] vtScaleA;
	private Vector3[] vtScaleB;
	private Vector3[] vtScaleC;
	
	/// <summary>
	/// Index units added or removed per OnDrag call, whatever the size of the delta. With 3, one
	/// step of 100 units takes 34 drag events (34 * 3 = 102).
	/// </summary>
	public int nMoveSpeed = 3;
	
	/// <summary>
	/// Zero or less makes OnDrag ignore input, so the index stays 0 and OnDragEnd returns early.
	/// </summary>
	public int mChooseNum;
	
	/// <summary>
	/// Signed drag progress since the last release. Its sign picks the rotation direction and its
	/// remainder modulo MAX_INDEX picks the segment. OnDragEnd resets it to 0.
	/// </summary>
	int nCurIndex;
	
	/// <summary>
	/// Move's three segments assume MAX_INDEX equals 3 * TRACK_LENGTH, one segment per step of the
	/// three-card cycle.
	/// </summary>
	int MAX_INDEX = 300;
	int TRACK_LENGTH = 100;
	
	/// <summary>
	/// Base depth for ResetDepth, read from A's texture in OnDragStart only while it is still 0.
	/// </summary>
	int nDepth;
	
	/// <summary>
	/// Cleared in OnDragStart, set in OnDrag after any drag event passes the mChooseNum check, and
	/// read in OnDragEnd to decide whether to play the page sound.
	/// </summary>
	bool mPlaySound;

	/// <summary>
	/// Scale held by whichever card is on track C. It stays zero until SetScaleRange runs.
	/// </summary>
	Vector3 mvMinScale = Vector3.zero;

	/// <summary>
	/// Stores the two scale pairs and sets the start scales: the front card (B) large, the side
	/// cards small. Call this before dragging, since Move and OnDragEnd index these arrays.
	/// </summary>
	public void SetScaleRange(Vector3 vMinScale, Vector3 vMaxScale)
	{
		mvMinScale = vMinScale;

		vtScaleA = new Vector3[] {vMinScale, vMaxScale};
		vtScaleB = new Vector3[] {vMaxScale, vMinScale};
		vtScaleC = new Vector3[] {vMinScale, vMinScale, vMinScale};
		
		// Only scales are set here; positions stay as they are until the first drag calls Move.
		mObjTargetA.localScale = vMinScale;
		mObjTargetB.localScale = vMaxScale;
		mObjTargetC.localScale = vMinScale;
	}

	/// <summary>
	/// Builds the three paths from the four anchor points; Move and OnDragEnd read these arrays, so
	/// call this before the first drag.
	/// </summary>
	public void SetPositions(Vector2 vLeft, Vector2 vFront, Vector2 vRight, Vector2 vTop)
	{
		vtTrackA = new Vector2[] {vLeft, vFront};
		vtTrackB = new Vector2[] {vFront, vRight};
		// Track C goes through the top point, so the card travelling between right and left takes
		// a different route from the other two.
		vtTrackC = new Vector2[] {vRight, vTop, vLeft};
	}
	
	void Start () {
	}
	
	void Update () {
	}

	/// <summary>
	/// Start of a drag: adopts the roles from the last release, caches the textures and the base
	/// depth, and clears the sound flag.
	/// </summary>
	void OnDragStart()
	{
		// mObjMoveA is null before the first release, so the targets as assigned from outside are
		// kept then.
		if (mObjMoveA != null)
		{
			mObjTargetA = mObjMoveA;
			mObjTargetB = mObjMoveB;
			mObjTargetC = mObjMoveC;
		}
		
		mSpriteA = mObjTargetA.GetComponent<UITexture>();
		mSpriteB = mObjTargetB.GetComponent<UITexture>();
		mSpriteC = mObjTargetC.GetComponent<UITexture>();
		
		
		// Because it is only captured while zero, a non-zero base depth from the first drag is
		// kept afterwards, even though SetLastDepth rewrites the textures' depths.
		if(nDepth == 0)
		{
			nDepth = mSpriteA.depth;
		}
		mPlaySound = false;
	}
	
	/// <summary>
	/// Each event moves the index by nMoveSpeed in the direction of the drag's x, ignoring its size
	/// and any vertical motion, then repositions all three cards. Positive x rotates left to front
	/// to right; negative x goes the other way.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if(mChooseNum <= 0)
		{
			return;
		}
		if(delta.x > 0)
		{
			nCurIndex += 1*nMoveSpeed ;	
		}
		if(delta. x < 0)
		{
			nCurIndex -= 1*nMoveSpeed ;
		}
		
		// Move reads the mObjTarget and mSprite fields, so OnDragStart and both setters must have
		// run before the first drag event.
		Move();
		
		if(nCurIndex >= TRACK_LENGTH || nCurIndex <= TRACK_LENGTH)
		{
			mPlaySound = true;
		}
	}
	
	/// <summary>
	/// The card with the strictly largest local y gets the base depth and the other two get nDepth
	/// + 1, so in NGUI it draws under them. If two cards tie for highest, no branch matches and the
	/// depths stay as they were.
	/// </summary>
	void ResetDepth()
	{
		float fASpriteHigh = mSpriteA.transform.localPosition.y;
		float fBSpriteHigh = mSpriteB.transform.localPosition.y;
		float fCSpriteHigh = mSpriteC.transform.localPosition.y;
		
		if(fBSpriteHigh < fASpriteHigh && fCSpriteHigh < fASpriteHigh)
		{
			mSpriteA.depth = nDepth;
			mSpriteB.depth = nDepth+1;
			mSpriteC.depth = nDepth+1;
		}

		if(fASpriteHigh < fBSpriteHigh && fCSpriteHigh < fBSpriteHigh)
		{
			mSpriteB.depth = nDepth;
			mSpriteA.depth = nDepth+1;
			mSpriteC.depth = nDepth+1;
		}
		
		if(fASpriteHigh < fCSpriteHigh && fBSpriteHigh < fCSpriteHigh)
		{
			mSpriteC.depth = nDepth;
			mSpriteA.depth = nDepth+1;
			mSpriteB.depth = nDepth+1;
		}
	}
	/// <summary>
	/// Maps nCurIndex to the card layout. The remainder modulo MAX_INDEX is split into three
	/// segments of TRACK_LENGTH. Within each, t = offset / TRACK_LENGTH places two cards along
	/// tracks A and B, and the third along track C, whose two halves each use 2t. Each segment
	/// rotates which card is on which track.
	/// </summary>
	void Move()
	{
		// In C# the % operator keeps the sign of the dividend, so this branch negates the
		// remainder to get 0..299 and then runs each track backwards.
		if(nCurIndex < 0)
		{
			int nCommonCurIndex = nCurIndex % MAX_INDEX;
			nCommonCurIndex = ( -1* nCommonCurIndex);
			
			// Reverse first step: A goes from left over the top to right at min scale, B goes
			// front to left while shrinking, and C goes right to front while growing. For example,
			// index -30 gives offset 30, which puts B 30% of the way from front to left.
			if(nCommonCurIndex < TRACK_LENGTH )
			{
				// Track C is walked in reverse here: its first half goes from the left point to
				// the top, its second half from the top to the right point.
				if(nCommonCurIndex < TRACK_LENGTH/2)
				{
					Vector3 vLocalPos = mObjTargetA.localPosition;
					
					vLocalPos.x = vtTrackC[2].x + (vtTrackC[1].x - vtTrackC[2].x)/TRACK_LENGTH*2.0f*nCommonCurIndex;
					vLocalPos.y = vtTrackC[2].y + (vtTrackC[1].y - vtTrackC[2].y)/TRACK_LENGTH*2.0f*nCommonCurIndex;
					
					mObjTargetA.localPosition = vLocalPos;
					
					mObjTargetA.localScale = mvMinScale;
				}
				else
				{
					Vector3 vLocalPos = mObjTargetA.localPosition;
					
					vLocalPos.x = vtTrackC[1].x + (vtTrackC[0].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH/2);
					vLocalPos.y = vtTrackC[1].y + (vtTrackC[0].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH/2);
					
					mObjTargetA.localPosition = vLocalPos;
					
					mObjTargetA.localScale = mvMinScale;
				}

				Vector3 vLocalPosB = mObjTargetB.localPosition;
				
				// Using TRACK_LENGTH - offset runs track A backwards, so B starts at the front at
				// offset 0 and reaches the left at 100; its scale falls in the same way.
				vLocalPosB.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				vLocalPosB.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetB.localPosition = vLocalPosB;
				
				Vector3 vLocalScaleB = mObjTargetB.localScale;
				vLocalScaleB.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				vLocalScaleB.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetB.localScale = vLocalScaleB;
					
				Vector3 vLocalPosC = mObjTargetC.localPosition;
				
				// Track B is run backwards the same way: C is at the right point at offset 0 and
				// at the front at 100, with its scale growing from min to max.
				vLocalPosC.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				vLocalPosC.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetC.localPosition = vLocalPosC;
				
				Vector3 vLocalScaleC = mObjTargetC.localScale;
				vLocalScaleC.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				vLocalScaleC.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*(TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetC.localScale = vLocalScaleC;
				
				// Depth is refreshed after all three cards have moved, so the height comparison
				// sees the new layout.
				ResetDepth();
				
			}
			else if(nCommonCurIndex < 2*TRACK_LENGTH)
			{
				// Reverse second step (offset 100..199): A goes right to front while growing, B
				// goes from left over the top to right at min, and C goes front to left while
				// shrinking. The term 2*TRACK_LENGTH - offset counts down from 100 to 1.
				Vector3 vLocalPosA = mObjTargetA.localPosition;
				
				vLocalPosA.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*(2*TRACK_LENGTH - nCommonCurIndex);
				vLocalPosA.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*(2*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetA.localPosition = vLocalPosA;
					
				Vector3 vLocalScaleA = mObjTargetA.localScale;
				vLocalScaleA.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*(2*TRACK_LENGTH - nCommonCurIndex);
				vLocalScaleA.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*(2*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetA.localScale = vLocalScaleA;

				mObjTargetB.localScale = mvMinScale;
				
				if(nCommonCurIndex < TRACK_LENGTH + TRACK_LENGTH/2)
				{
					vLocalPosA = mObjTargetB.localPosition;
					
					vLocalPosA.x = vtTrackC[2].x + (vtTrackC[1].x - vtTrackC[2].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH);
					vLocalPosA.y = vtTrackC[2].y + (vtTrackC[1].y - vtTrackC[2].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH);
					
					mObjTargetB.localPosition = vLocalPosA;
				}
				else
				{
					vLocalPosA = mObjTargetB.localPosition;
					
					vLocalPosA.x = vtTrackC[1].x + (vtTrackC[0].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH - TRACK_LENGTH/2);
					vLocalPosA.y = vtTrackC[1].y + (vtTrackC[0].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH - TRACK_LENGTH/2);
					
					mObjTargetB.localPosition = vLocalPosA;
					
				}
				

				vLocalPosA = mObjTargetC.localPosition;
				
				vLocalPosA.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*(2*TRACK_LENGTH-nCommonCurIndex);
				vLocalPosA.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*(2*TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetC.localPosition = vLocalPosA;
					
				vLocalScaleA = mObjTargetC.localScale;
				vLocalScaleA.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*(2*TRACK_LENGTH-nCommonCurIndex);
				vLocalScaleA.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*(2*TRACK_LENGTH-nCommonCurIndex);
				
				mObjTargetC.localScale = vLocalScaleA;

				ResetDepth();
			}
			else
			{
				// Reverse third step (offset 200..299): A goes front to left, B right to front,
				// and C over the top to right. This brings the cards back to their index-0 places
				// as the offset wraps to 0.
				Vector3 vLocalPosA = mObjTargetA.localPosition;
				
				vLocalPosA.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				vLocalPosA.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetA.localPosition = vLocalPosA;
				
				Vector3 vLocalScaleA = mObjTargetA.localScale;
				vLocalScaleA.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				vLocalScaleA.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetA.localScale = vLocalScaleA;

				vLocalPosA = mObjTargetB.localPosition;
				
				vLocalPosA.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				vLocalPosA.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetB.localPosition = vLocalPosA;
		
				vLocalScaleA = mObjTargetB.localScale;
				vLocalScaleA.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				vLocalScaleA.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*(3*TRACK_LENGTH - nCommonCurIndex);
				
				mObjTargetB.localScale = vLocalScaleA;

				mObjTargetC.localScale = mvMinScale;
				
				if(nCommonCurIndex < 2*TRACK_LENGTH + TRACK_LENGTH/2)
				{
					vLocalPosA = mObjTargetC.localPosition;
					
					vLocalPosA.x = vtTrackC[2].x + (vtTrackC[1].x - vtTrackC[2].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH);
					vLocalPosA.y = vtTrackC[2].y + (vtTrackC[1].y - vtTrackC[2].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH);
					
					mObjTargetC.localPosition = vLocalPosA;
				}
				else
				{
					vLocalPosA = mObjTargetC.localPosition;
					
					vLocalPosA.x = vtTrackC[1].x + (vtTrackC[0].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH - TRACK_LENGTH/2);
					vLocalPosA.y = vtTrackC[1].y + (vtTrackC[0].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH - TRACK_LENGTH/2);
					
					mObjTargetC.localPosition = vLocalPosA;
					
				}
				
			
				ResetDepth();
			}
			
		}
		else
		{
			// Forward direction: the remainder is already in 0..299.
			int nCommonCurIndex = nCurIndex % MAX_INDEX;
			// Forward first step: A goes left to front while growing, B front to right while
			// shrinking, and C from right over the top to left. At offset 30, A and B are 30%
			// along their tracks and C is 60% of the way from right to top; at offset 70, C is 40%
			// of the way from top to left.
			if(nCommonCurIndex < TRACK_LENGTH)
			{
				
				Vector3 vLocalPosA = mObjTargetA.localPosition;
				
				vLocalPosA.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*nCommonCurIndex;
				vLocalPosA.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*nCommonCurIndex;
				
				mObjTargetA.localPosition = vLocalPosA;
					
				Vector3 vLocalScaleA = mObjTargetA.localScale;
				vLocalScaleA.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*nCommonCurIndex;
				vLocalScaleA.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*nCommonCurIndex;
				
				mObjTargetA.localScale = vLocalScaleA;


				vLocalPosA = mObjTargetB.localPosition;
				
				vLocalPosA.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*nCommonCurIndex;
				vLocalPosA.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*nCommonCurIndex;
				
				mObjTargetB.localPosition = vLocalPosA;
				
				vLocalScaleA = mObjTargetB.localScale;
				vLocalScaleA.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*nCommonCurIndex;
				vLocalScaleA.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*nCommonCurIndex;
				
				mObjTargetB.localScale = vLocalScaleA;

				// Splitting track C at TRACK_LENGTH/2 and doubling the rate lets C cover its
				// two-leg path in the same index span as the other cards' single legs.
				if(nCommonCurIndex < TRACK_LENGTH/2)
				{
					vLocalPosA = mObjTargetC.localPosition;
					
					vLocalPosA.x = vtTrackC[0].x + (vtTrackC[1].x - vtTrackC[0].x)/TRACK_LENGTH*2.0f*nCommonCurIndex;
					vLocalPosA.y = vtTrackC[0].y + (vtTrackC[1].y - vtTrackC[0].y)/TRACK_LENGTH*2.0f*nCommonCurIndex;
					
					mObjTargetC.localPosition = vLocalPosA;		
				}
				else
				{
					vLocalPosA = mObjTargetC.localPosition;
					
					vLocalPosA.x = vtTrackC[1].x + (vtTrackC[2].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH/2);
					vLocalPosA.y = vtTrackC[1].y + (vtTrackC[2].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH/2);
					
					mObjTargetC.localPosition = vLocalPosA;	
				}

				// The card on track C stays at minimum scale for the whole pass.
				mObjTargetC.localScale = mvMinScale;
				
				ResetDepth();
			}
			else if(nCommonCurIndex < 2*TRACK_LENGTH)
			{
				// Forward second step (offset 100..199): A goes front to right, B from right over
				// the top to left, and C left to front. The term offset - TRACK_LENGTH restarts t
				// at 0.
				Vector3 vLocalPos = mObjTargetA.localPosition;
				
				vLocalPos.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				vLocalPos.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				
				mObjTargetA.localPosition = vLocalPos;

				Vector3 vLocalScaleA = mObjTargetA.localScale;
				vLocalScaleA.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				vLocalScaleA.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				
				mObjTargetA.localScale = vLocalScaleA;

				mObjTargetB.localScale = mvMinScale;
				
				if(nCommonCurIndex < TRACK_LENGTH + TRACK_LENGTH/2)
				{
					vLocalPos = mObjTargetB.localPosition;
					
					vLocalPos.x = vtTrackC[0].x + (vtTrackC[1].x - vtTrackC[0].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH);
					vLocalPos.y = vtTrackC[0].y + (vtTrackC[1].y - vtTrackC[0].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH);
					
					mObjTargetB.localPosition = vLocalPos;
				}
				else
				{
					vLocalPos = mObjTargetB.localPosition;
					
					vLocalPos.x = vtTrackC[1].x + (vtTrackC[2].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH - TRACK_LENGTH/2);
					vLocalPos.y = vtTrackC[1].y + (vtTrackC[2].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - TRACK_LENGTH - TRACK_LENGTH/2);
					
					mObjTargetB.localPosition = vLocalPos;
				}
				
				
				vLocalPos = mObjTargetC.localPosition;
				
				vLocalPos.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				vLocalPos.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				
				mObjTargetC.localPosition = vLocalPos;
					
				vLocalScaleA = mObjTargetC.localScale;
				vLocalScaleA.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				vLocalScaleA.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*(nCommonCurIndex-TRACK_LENGTH);
				
				mObjTargetC.localScale = vLocalScaleA;
				
				ResetDepth();
			}
			else
			{
				// Forward third step (offset 200..299): A goes over the top to left, B left to
				// front, and C front to right. At 300 the remainder wraps to 0, where the first
				// segment puts every card back on its starting point.
				Vector3 vLocalPos = Vector3.zero;
				
				mObjTargetA.localScale = mvMinScale;
				
				if(nCommonCurIndex < 2*TRACK_LENGTH + TRACK_LENGTH/2)
				{
					vLocalPos = mObjTargetA.localPosition;
					
					vLocalPos.x = vtTrackC[0].x + (vtTrackC[1].x - vtTrackC[0].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH);
					vLocalPos.y = vtTrackC[0].y + (vtTrackC[1].y - vtTrackC[0].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH);
					
					mObjTargetA.localPosition = vLocalPos;
				}
				else
				{
					vLocalPos = mObjTargetA.localPosition;
					
					vLocalPos.x = vtTrackC[1].x + (vtTrackC[2].x - vtTrackC[1].x)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH - TRACK_LENGTH/2);
					vLocalPos.y = vtTrackC[1].y + (vtTrackC[2].y - vtTrackC[1].y)/TRACK_LENGTH*2.0f*(nCommonCurIndex - 2*TRACK_LENGTH - TRACK_LENGTH/2);
					
					mObjTargetA.localPosition = vLocalPos;
				}

				
				vLocalPos = mObjTargetB.localPosition;
				
				vLocalPos.x = vtTrackA[0].x + (vtTrackA[1].x - vtTrackA[0].x)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				vLocalPos.y = vtTrackA[0].y + (vtTrackA[1].y - vtTrackA[0].y)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				
				mObjTargetB.localPosition = vLocalPos;
				
				vLocalPos = mObjTargetC.localPosition;
				
				vLocalPos.x = vtTrackB[0].x + (vtTrackB[1].x - vtTrackB[0].x)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				vLocalPos.y = vtTrackB[0].y + (vtTrackB[1].y - vtTrackB[0].y)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				
				mObjTargetC.localPosition = vLocalPos;
		

				Vector3 vLocalScaleB = mObjTargetB.localScale;
				vLocalScaleB.x = vtScaleA[0].x + (vtScaleA[1].x - vtScaleA[0].x)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				vLocalScaleB.y = vtScaleA[0].y + (vtScaleA[1].y - vtScaleA[0].y)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				
				mObjTargetB.localScale = vLocalScaleB;
			

				Vector3 vLocalScale = mObjTargetC.localScale;
				vLocalScale.x = vtScaleB[0].x + (vtScaleB[1].x - vtScaleB[0].x)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				vLocalScale.y = vtScaleB[0].y + (vtScaleB[1].y - vtScaleB[0].y)/TRACK_LENGTH*(nCommonCurIndex - 2*TRACK_LENGTH);
				
				mObjTargetC.localScale = vLocalScale;
				
				ResetDepth();
			}
		}
	}
	
	/// <summary>
	/// End of a drag: each card tweens over 0.3 s to the end of the step the index had reached,
	/// rounding away from zero. A forward remainder of 1..99 completes one step, 100..199 two, and
	/// 200..299 three (a full cycle). The method then records the new roles, resets depths, reports
	/// the front card and clears the index.
	/// </summary>
	void OnDragEnd()
	{
		// An index of exactly 0 means no turn: no sound, no snap and no Lua call.
		if(nCurIndex == 0)
		{
			return;
		}
		if(mPlaySound)
		{
			GameProcedure.PlaySound("ui_page2");
		}

		// This is the same remainder as in Move; it is negated below for negative indices.
		int nCommonCurIndex = nCurIndex % MAX_INDEX;
		if(nCurIndex < 0)
		{
			nCommonCurIndex = (-1*nCommonCurIndex);
			// Reverse, one step: A goes to the right, B to the left, and C to the front at full
			// scale, matching Move's end state for this segment.
			if(nCommonCurIndex < TRACK_LENGTH)
			{
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				// Tweens are local and linear. Only x and y come from the track, and z is kept
				// from the current position. Element 0 of each track and of each scale pair is the
				// start of that track.
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));

				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				// Roles follow position, not identity: the card now at the left becomes A, the
				// front card B and the right card C. The next drag then starts from index 0 on the
				// new layout.
				mObjMoveA = mObjTargetB;
				mObjMoveB = mObjTargetC;
				mObjMoveC = mObjTargetA;
			}
			else if(nCommonCurIndex < 2*TRACK_LENGTH)
			{
				// Reverse, two steps: A goes to the front, B to the right, C to the left.
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));

				mObjMoveA = mObjTargetC;
				mObjMoveB = mObjTargetA;
				mObjMoveC = mObjTargetB;
			}
			else
			{
				// Reverse, three steps: every card is back where it began and the roles are
				// unchanged.
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));

				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				mObjMoveA = mObjTargetA;
				mObjMoveB = mObjTargetB;
				mObjMoveC = mObjTargetC;
			}
		}
		else
		{
			// Forward, one step: A goes to the front, B to the right, C to the left.
			if(nCommonCurIndex < TRACK_LENGTH )
			{
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				mObjMoveA = mObjTargetC;
				mObjMoveB = mObjTargetA;
				mObjMoveC = mObjTargetB;
			}
			else if(nCommonCurIndex < 2*TRACK_LENGTH)
			{
				// Forward, two steps: A goes to the right, B to the left, C to the front.
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				mObjMoveA = mObjTargetB;
				mObjMoveB = mObjTargetC;
				mObjMoveC = mObjTargetA;
			}
			else
			{
				// Forward, three steps: a full cycle back to the starting layout with the roles
				// unchanged.
				Vector3 vLocalPos = mObjTargetA.localPosition;
				vLocalPos.x = vtTrackA[0].x;
				vLocalPos.y = vtTrackA[0].y;
				iTween.MoveTo(mObjTargetA.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetA.gameObject, iTween.Hash("scale", vtScaleA[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetB.localPosition;
				vLocalPos.x = vtTrackB[0].x;
				vLocalPos.y = vtTrackB[0].y;
				iTween.MoveTo(mObjTargetB.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetB.gameObject, iTween.Hash("scale", vtScaleB[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				vLocalPos = mObjTargetC.localPosition;
				vLocalPos.x = vtTrackC[0].x;
				vLocalPos.y = vtTrackC[0].y;
				iTween.MoveTo(mObjTargetC.gameObject, iTween.Hash("position", vLocalPos, "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				iTween.ScaleTo(mObjTargetC.gameObject, iTween.Hash("scale", vtScaleC[0], "time", 0.3f, "islocal", true, "easetype", iTween.EaseType.linear));
				
				mObjMoveA = mObjTargetA;
				mObjMoveB = mObjTargetB;
				mObjMoveC = mObjTargetC;
			}
				
		}
		
		// Runs after all three roles are set, so SetLastDepth copies them into the targets and
		// gives the new front card the top depth.
		SetLastDepth();
		
		// Reports the card now at the front by its GameObject name. The call is made while the 0.3
		// s tweens started above are still in progress.
		string strScript = "CUIHome:OnChooseCard('" + mObjMoveB.name + "')" ;
		LuaSystem.Instance().RunScript(strScript);
		// Clearing the index keeps the rule that index 0 means each card sits at the start of
		// track A, B or C for its current role.
		nCurIndex = 0;
	}
	
	/// <summary>
	/// Adopts the roles recorded by OnDragEnd as the targets, then sets fixed depths. The front
	/// card gets 2 and its first child 1; the side cards get 0 and their first children -1. Each
	/// child therefore draws just below its own card, and the front pair draws above the sides.
	/// Every card needs a first child with a UITexture.
	/// </summary>
	void SetLastDepth()
	{
		// When called from OnDragEnd this check always passes, because all three roles are set
		// just before.
		if (mObjMoveA != null)
		{
			mObjTargetA = mObjMoveA;
			mObjTargetB = mObjMoveB;
			mObjTargetC = mObjMoveC;
		}
		
		mSpriteA = mObjTargetA.GetComponent<UITexture>();
		mSpriteB = mObjTargetB.GetComponent<UITexture>();
		mSpriteC = mObjTargetC.GetComponent<UITexture>();
		
		mSpriteA.depth = 0;
		mSpriteB.depth = 2;
		mSpriteC.depth = 0;
		
		UITexture light_A = mObjTargetA.GetChild(0).GetComponent<UITexture>();
		light_A.depth = -1;
		
		light_A = mObjTargetB.GetChild(0).GetComponent<UITexture>();
		light_A.depth = 1;
		
		light_A = mObjTargetC.GetChild(0).GetComponent<UITexture>();
		light_A.depth = -1;
	}
	
	
}
