/*
 * Drives one platform in the chain. Its child transform, point, carries the player and sets the
 * jump direction. When turning is on, FloatPoint swings the point back and forth and brightens the
 * next platform's line when the aim falls inside DotRange, which SetDefaultPointDirection derives
 * from the next platform's border points. When the player lands, the platform scores the landing,
 * attaches the player, moves the camera, and then either auto-moves or lets the player jump again.
 * When the player leaves, jumping is blocked and the near platform is removed.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class Platform : MonoBehaviour
{
    /// <summary>
    /// The player is parented here at local zero, and point.up is the default jump direction.
    /// </summary>
    public Transform point;
    public PlatformType platformType;
    public bool isAutoMove = false;

    /// <summary>
    /// StartRotatePoint sets this; OnInit, PlayerExit and AutoMove clear it.
    /// </summary>
    private bool isTrans = false;

    /// <summary>
    /// The previous platform uses the first two entries to build its DotRange, so at least two are
    /// needed.
    /// </summary>
    public Transform[] borderPoints;

   public SpriteRenderer roundSprite;

    /// <summary>
    /// Line from the front platform to this one. DrawLine creates it, SetDefaultPointDirection on
    /// the previous platform tints it, and OnRecycle destroys it.
    /// </summary>
    public LineRenderer linerender;

    public LineRenderer nextLine;


    /// <summary>
    /// Dot products with Vector3.right of the directions to the next platform's two border points.
    /// An aim whose dot falls strictly between them points at the next platform, and the next
    /// platform's CalScore reads these values.
    /// </summary>
    private Vector2 DotRange;
    public float pointSpeed = 1f;
    /// <summary>
    /// Axis for Rotate: back and forward turn the pointer in opposite directions.
    /// </summary>
    public Vector3 direct = Vector3.back;
    private bool isFirstEnter = true;

	// Use this for initialization
	protected virtual void Start () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
        if (isTrans)
        {
            FloatPoint();
        }
	}

    public void DrawLine()
    {
        Platform p = PlatformManager.Instance.GetFrontPlatform(this);
        if (p != null)
        {
            GameObject l = GameObject.Instantiate(Resources.Load<GameObject>("line"));
            linerender = l.GetComponent<LineRenderer>();
            Vector3[] positions = new Vector3[2];
            positions[0] = p.transform.position;
            positions[1] = this.transform.position;

            Vector3 disB = this.transform.position - p.transform.position;
            // Each end of the line is pulled in toward the other by that platform's x scale along
            // the line. For example, with disB = (3, 4), dis = 5, yScale = 0.8 and k = 4/3, a
            // scale of 1 gives offsets of 0.8 in y and 0.6 in x, which is 1 unit along the line.
            float k = disB.normalized.y / disB.normalized.x;
            float dis = Mathf.Sqrt(disB.x * disB.x + disB.y * disB.y);
            float yScale = Mathf.Abs(disB.y) / dis;

            float RyOffset = this.transform.localScale.x * yScale;
            float RxOffset = RyOffset / k;

            float FyOffset = p.transform.localScale.x * yScale;
            float FxOffset = FyOffset / k;
            positions[1] = new Vector3(positions[1].x - RxOffset, positions[1].y - RyOffset);
            positions[0] = new Vector3(positions[0].x + FxOffset, positions[0].y + FyOffset);
            linerender.SetPositions(positions);
        }
    }

    public virtual void OnJumpKeyDown()
    {
        
    }


    public virtual Vector3 GetDirection()
    {
        return point.up;
    }

    public void AlignNextDirection()
    {
        // Clears the platform's own rotation first, so the pointer is aimed at the next platform
        // from an unrotated platform.
        transform.rotation = Quaternion.identity;
        SetPointDirection(PlatformManager.Instance.GetNextPlatform(this).transform.position- transform.position);
    }

    public virtual void OnCreate()
    {
        DrawLine();
    }

    public void FloatPoint()
    {
        // The angle to left bounces the pointer: below 15 degrees it switches to back, and above
        // 165 degrees to forward. This keeps it swinging within about 15 to 165 degrees of left.
        float a = Vector3.Angle(point.up, Vector3.left);
        if (a<15)
        {
            direct = Vector3.back;
        }
        else if (a>165)
        {
            direct = Vector3.forward;
        }
        point.Rotate(direct * pointSpeed * Time.deltaTime);

           // Cosine of the angle between the pointer and right, compared with DotRange below.
           float dot = Vector3.Dot(point.up.normalized, Vector3.right);

        if (nextLine==null)
        {
            return;
        }
        // The line is dimmed to alpha 0.09 every frame and raised to 0.3 only while the aim is
        // inside DotRange. Normal and Boom platforms also advance their guide step at that time.
        nextLine.endColor = Color.white * new Color(1, 1, 1, 0.09f);
        nextLine.startColor = Color.white * new Color(1, 1, 1, 0.09f);

        if (dot > DotRange.x && dot < DotRange.y)
        {
            nextLine.startColor = Color.white * new Color(1, 1, 1, 0.3f);
            nextLine.endColor = Color.white * new Color(1, 1, 1, 0.3f);
            if (platformType == PlatformType.Normal)
            {
                HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGUID>().StartGUID1();
            }

            if (platformType == PlatformType.Boom)
            {
                HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGUID>().StartGUID2();
            }
        }
    }

    void PlayEffect()
    {
        if (roundSprite != null)
        {
            roundSprite.gameObject.SetActive(true);
            // For 2 seconds the ring moves a deltaTime fraction toward scale 3 and a 3×deltaTime
            // fraction toward alpha 0 each frame, and is then hidden.
            StartCoroutine(HTimer.InTiming(2,delegate () {
                roundSprite.transform.localScale = Vector3.Lerp(roundSprite.transform.localScale,Vector3.one*3,Time.deltaTime);
                roundSprite.color = Color.Lerp(roundSprite.color, new Color(roundSprite.color.r, roundSprite.color.g, roundSprite.color.b,
                    0), Time.deltaTime*3);
            },delegate () {
                roundSprite.gameObject.SetActive(false);
            }));
        }
    }

    public void SetPointDirection(Vector3 direction)
    {
        // Turns from the platform's up to the given direction, applied as the pointer's world
        // rotation.
        point.rotation = Quaternion.FromToRotation(transform.up, direction);
    }

    public void Init()
    {
        OnInit();
    }

    public void StartRotatePoint()
    {
        isTrans = true;
    }

    public virtual void SetDefaultPointDirection(int direction)
    {
        // 1 starts the turn forward, and any other value starts it back.
        if (direction ==1)
        {
            direct = Vector3.forward;
        }
        else
        {
            direct = Vector3.back;
        }
        // This needs a next platform with its border points and line set, since DotRange and
        // nextLine come from it.
        Platform next = PlatformManager.Instance.GetNextPlatform(this);
        DotRange.x = Vector3.Dot((next.borderPoints[0].position - transform.position).normalized, Vector3.right);
        DotRange.y = Vector3.Dot((next.borderPoints[1].position - transform.position).normalized, Vector3.right);

      
        nextLine = next.linerender;
    }

    public void PlayerEnter()
    {
        OnPlayerEnter();
        PlayEffect();
    }

    public void PlayerExit()
    {
        OnPlayerExit();
        isTrans = false;
        isAutoMove = false;
    }

    protected virtual void OnInit()
    {
        isTrans = false;
        isAutoMove = false;
    }

    protected virtual void OnPlayerEnter()
    {
        // The delay count is reset and the first landing is scored. The player is then attached to
        // the pointer at local zero with its rotation cleared, and the camera follows this
        // platform's height.
        DataManager.Instance.delayCount = 0;
        CalScore();
        GameController.Instance.playerController.transform.SetParent(point.transform);
        GameController.Instance.playerController.transform.localPosition = Vector3.zero;
        GameController.Instance.playerController.ShowLight();
        GameController.Instance.playerController.transform.rotation = Quaternion.identity;
        GameController.Instance.MoveCamera(transform.position.y);
        GameController.Instance.isFirstMove = false;
        GameController.Instance.playerController.isMove = false;
        //自动前进
        if (GameController.Instance.playerController.autoMoveCount>0)
        {
            AutoMove();
            if (GameController.Instance.playerController.autoMoveCount==0)
            {
                GameController.Instance.playerController.ChangeColor(false);
            }
        }
        else
        {
            GameController.Instance.isJump = true;
        }
    }

    void CalScore()
    {
        // Only the first landing on a platform scores; after that isFirstEnter stays false.
        if (isFirstEnter)
        {

            // With no platform or an exactly perpendicular aim, dot stays 0, and the score depends
            // on how far the player lands from the pointer's axis in its local x: under 0.5 scores
            // 2, otherwise 1.
            Platform p = PlatformManager.Instance.GetNearDestroyPlatform();
            float dot=0;
            if (p!=null)
            {
                dot = Vector3.Dot(p.GetDirection().normalized, Vector3.right);
            }
            isFirstEnter = false;
            if (dot == 0)
            {
                if (Mathf.Abs(point.InverseTransformPoint(GameController.Instance.playerController.transform.position).x) < 0.5f)
                {
                    DataManager.Instance.AddScore(2);
                }
                else
                {
                    DataManager.Instance.AddScore(1);
                }
            }
            else
            {
                // A landing scores 2 only inside the middle third of the previous platform's
                // DotRange. For example, with a range of (0.2, 0.8), max is 0.2, so only dots
                // between 0.4 and 0.6 score 2.
                float max = (p.DotRange.y - p.DotRange.x) / 3f;
                if (dot> (p.DotRange.x+max)&& dot < (p.DotRange.y - max))
                {
                    DataManager.Instance.AddScore(2);
                }
                else
                {
                    DataManager.Instance.AddScore(1);
                }
            }
          
           
        }
    }

    protected virtual void OnPlayerExit()
    {
        // Jump input stays blocked from leaving a platform until the next landing sets isJump
        // again.
        GameController.Instance.isJump = false;
        PlatformManager.Instance.RemoveNearPlatform();
    }

    

    public virtual void AutoMove()
    {
        // The pointer stops turning and aims at the next platform's center, and the move at speed
        // 12 starts 0.01 seconds later.
        GameController.Instance.playerController.autoMoveCount--;
        isTrans = false;
        Vector3 direction = PlatformManager.Instance.GetNextPlatform(this).transform.position - transform.position;
        SetPointDirection(direction);
        StartCoroutine(HTimer.Timing(0.01f, delegate {
            GameController.Instance.playerController.MoveTo(12, direction);
        } ));
    }


    public virtual void PutValues(object value)
    {

    }

    public void OnRecycle()
    {
        // Only the line object is destroyed here; the platform object itself is left as it is.
        if (linerender!=null)
        {
            Destroy(linerender.gameObject);
        }
    }
}
