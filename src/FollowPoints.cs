/*
 * Moves the object through the points array in order, at speed units per second in the XY plane,
 * keeping its original z. Start snaps it onto the first point. Each Update while playing steps
 * toward targetWayPoint and, on reaching it, advances currentWayPoint. After the last point the
 * index wraps to 0 and onComplete fires: Circle then travels back to the first point, while
 * Restart teleports there. At least two points are needed, otherwise Update does nothing.
 */
using UnityEngine;

public class FollowPoints : MonoBehaviour
{
    public delegate void onCompleteCallback();
    protected onCompleteCallback onComplete;

    public enum TypeTravel { Circle, Restart };
    public float speed = 5;
    public bool followWithAngle = true;
    public bool playOnAwake = true;
    public TypeTravel typeTravel;
    public Transform[] points;
    [HideInInspector]
    public int currentWayPoint;
    [HideInInspector]
    public Transform targetWayPoint;
    private Vector3 tmpPosition;
    private float originalZ;
    private Vector3 direction;
    private Vector3 originalPosition;
    private float angle;
    private bool isPlay = false;

    
    void Awake()
    {
        tmpPosition = transform.position;
        originalPosition = transform.position;
        originalZ = tmpPosition.z;
        currentWayPoint = 0;
        isPlay = playOnAwake;
    }

    // Use this for initialization
    void Start()
    {
        // With fewer than two points there is nothing to travel between, so playing is turned off;
        // Update also checks the count every frame.
        if (points != null && points.Length > 1)
        {
            targetWayPoint = points[currentWayPoint];
            transform.position = targetWayPoint.position;
        }else
        {
            isPlay = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(points != null && points.Length>1 && isPlay)
        {
            move();
        }
    }

    void move()
    {
        direction = targetWayPoint.position - transform.position;

        if (followWithAngle)
        {
            // Atan2 gives the heading in degrees with 0 along +x, so the object's +x axis turns
            // toward the target.
            angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

            // rotate to face the target
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.AngleAxis(angle, Vector3.forward), Time.deltaTime * 16F);
        }

        // MoveTowards never overshoots and returns the target exactly once within reach, which
        // lets the Vector2 comparison below succeed; comparing as Vector2 ignores z, which is
        // pinned to originalZ.
        tmpPosition = Vector2.MoveTowards(transform.position, targetWayPoint.position, speed * Time.deltaTime);
        tmpPosition.z = originalZ;
        transform.position = tmpPosition;
        

        // get the next way point if close to current waypoint
        if ((Vector2)transform.position == (Vector2)targetWayPoint.position)
        {
            
            currentWayPoint++;
            //if last waypoint
            if (currentWayPoint == points.Length)
            {
                currentWayPoint = 0;

                if (onComplete != null)
                {
                    onComplete();
                }

                if (typeTravel == TypeTravel.Restart)
                {
                    // Restart jumps to point 0 in the same frame, so the next leg starts from
                    // there; Circle instead walks from the last point back to point 0.
                    tmpPosition = points[currentWayPoint].position;
                    tmpPosition.z = originalZ;
                    transform.position = tmpPosition;
                }

            }


            targetWayPoint = points[currentWayPoint];
            
        }
    }

    public void setOnCompleteCallback(onCompleteCallback onComplete)
    {
        this.onComplete = onComplete;
    }

    /// <summary>
    /// Replaces the route and, with two or more points, snaps onto the first one; with fewer,
    /// position and target stay as they were.
    /// </summary>
    public void setPoints(Transform[] points)
    {
        this.points = points;
        if(points!=null && points.Length>1)
        {
            currentWayPoint = 0;
            targetWayPoint = points[currentWayPoint];
            tmpPosition = targetWayPoint.position;
            tmpPosition.z = originalZ;
            transform.position = tmpPosition;
        }
    }

    public void Play()
    {
        isPlay = true;
    }

    public void Stop()
    {
        isPlay = false;
    }

    /// <summary>
    /// Returns to the position captured in Awake, not to the first point; play state and waypoint
    /// index are left unchanged.
    /// </summary>
    public void Reset()
    {
        tmpPosition = originalPosition;
        tmpPosition.z = originalZ;
        transform.position = tmpPosition;
    }

    public void setSpeed(float speed)
    {
        this.speed = speed;
    }
}
