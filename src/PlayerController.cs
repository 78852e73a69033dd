/*
 * Moves the player along a straight world-space line each frame while isMove is set, and switches
 * its visual parts on and off. MoveTo detaches the player, sets speed and direction, and checks
 * PlatformManager's head platform to decide whether to turn the player first.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed;
    public Vector3 moveDirection;
    public bool isMove = true;
    public int autoMoveCount;

    public SpriteRenderer playerSprite;
    public GameObject lightfront;
    public GameObject tail;
    public ParticleSystem peffect;
    public GameObject maskTop;
    private Coroutine moveCoroutine;
    public float baseSpeed = 1f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Move(moveSpeed, moveDirection.normalized);
    }

    public void ShowLight()
    {
        lightfront.SetActive(true);
    }

    /// <summary>
    /// Rotation is reset first so transform.up is world up; the result turns world up onto the
    /// given direction.
    /// </summary>
    public void AlignDirection(Vector3 direction)
    {
        transform.rotation = Quaternion.identity;
        transform.rotation = Quaternion.FromToRotation(transform.up, direction.normalized);
    }

    public void HideLight()
    {
        lightfront.SetActive(false);
    }

    /// <summary>
    /// Speed and direction always take effect. Off a Delay platform, a player already moving simply
    /// returns; on a Delay platform the player is first turned to face the new direction.
    /// </summary>
    public void MoveTo(float speed, Vector3 direction)
    {
        HideLight();
        // Detaching stops the player from following a parent's motion.
        transform.SetParent(null);
        moveSpeed = speed;
        moveDirection = direction.normalized;

        if (PlatformManager.Instance.GetNearPlatform().platformType != PlatformType.Delay)
        {
            if (isMove)
                return;
        }
        else
        {
            transform.rotation = Quaternion.identity;
            transform.rotation = Quaternion.FromToRotation(transform.up, direction.normalized);
        }
        isMove = true;
    }

    void Move(float speed, Vector3 direction)
    {
        // baseSpeed scales every move; the movement stays frame-rate independent through
        // deltaTime. The direction is a world direction, so the player's own turn does not bend it.
        if (isMove)
            transform.Translate(speed * baseSpeed * direction.normalized * Time.deltaTime, Space.World);
    }

    /// <summary>
    /// Plays the effect and hides sprite, tail and light; OnRebirth restores all of these except
    /// the effect.
    /// </summary>
    public void OnDead()
    {
        peffect.Play();
        playerSprite.enabled = false;
        tail.SetActive(false);
        lightfront.SetActive(false);
    }

    public void OnRebirth()
    {
        playerSprite.enabled = true;
        tail.SetActive(true);
        lightfront.SetActive(true);
    }

    public void ChangeColor(bool isshow)
    {
        maskTop.SetActive(isshow);
    }
}
