/*
 * Draws a slash line with a LineRenderer. AddPoint appends the object's current position, and the
 * last point follows the object every frame. The oldest point slides toward the next one as life
 * runs out, then is removed. Removal gets faster as more points are added.
 */
using UnityEngine;

public class NinjaLine : MonoBehaviour
{
	[SerializeField]
	private string sortingLayerName;
	[SerializeField]
	private int sortingOrder;

	[SerializeField]
	private LineRenderer lineRenderer;
	[SerializeField]
	private float duration;

	private Transform trsf;
	private Vector3 oldestPosition;
	private Vector3 oldestPositionPlusOne;
	private int count;

	private float life;

	void Awake()
	{
		trsf = transform;
		lineRenderer.sortingLayerName = sortingLayerName;
		lineRenderer.sortingOrder = sortingOrder;
	}

	void OnEnable()
	{
		count = 0;
		life = 1f;
	}

	public void SetColor(Gradient gradient)
	{
		lineRenderer.colorGradient = gradient;
	}

	void Update()
	{
		// Life drains faster with more points. With duration 0.5 and 5 points it drops by
		// 3*dt/0.5, about 0.1 per frame at 60 fps.
		life -= (Time.deltaTime / duration) * Mathf.Max((count - 2), 1f);
		
		if(lineRenderer.positionCount<=0)
			return;
		
		for(int i=0;i<count;++i)
		{
			if(i==(count-1))
				lineRenderer.SetPosition(i,trsf.position);
			else if(i==0 && life<=0f)
			{
				// Drops the first point by shifting the rest down one slot and shrinking
				// positionCount. Life then resets for the next point.
				if(count>1)
				{
					var positions = new Vector3[count];
					lineRenderer.GetPositions(positions);

					var remainingPositions = new Vector3[count-1];
					for(int j=1;j<positions.Length;++j)
					{
						remainingPositions[j-1] = positions[j];
					}

					count = remainingPositions.Length;
					lineRenderer.positionCount = count;
					lineRenderer.SetPositions(remainingPositions);

					if(count>1)
					{
						oldestPosition = lineRenderer.GetPosition(0);
						oldestPositionPlusOne = lineRenderer.GetPosition(1);
					}
				}
				else
				{
					count = 0;
					lineRenderer.positionCount = 0;
				}
				life = 1f;
			}
		}
		// With three or more points the tail slides from the oldest point toward the second one.
		// With two points it slides toward the object itself.
		if(count>2)
		{
			lineRenderer.SetPosition(0,Vector3.Lerp(oldestPositionPlusOne,oldestPosition,life));
		}
		else if(count>1)
			lineRenderer.SetPosition(0,Vector3.Lerp(trsf.position,oldestPosition,life));
	}

	public void AddPoint()
	{
		var pos = trsf.position;
		// A single leftover point is discarded, so a new line always starts as two coincident
		// points at the current position.
		if(count==1)
		{
			count = 0;
			lineRenderer.positionCount = 0;
		}
		if(count==0)
		{
			count = 2;
			lineRenderer.positionCount = count;
			lineRenderer.SetPosition(0,pos);
			lineRenderer.SetPosition(1,pos);
			oldestPosition = pos;
			oldestPositionPlusOne = pos;
			life = 1f;
		}
		else
		{
			++count;
			lineRenderer.positionCount = count;
			lineRenderer.SetPosition(lineRenderer.positionCount-1,trsf.position);
			oldestPosition = lineRenderer.GetPosition(0);
			oldestPositionPlusOne = lineRenderer.GetPosition(1);
			life = 1f;
		}

	}
}
