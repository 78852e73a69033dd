/*
 * Relays this object's 2D trigger callbacks to assignable delegates, passing the other collider's
 * GameObject. Each callback does nothing while its delegate is unassigned.
 */
using System;
using UnityEngine;

public class ColliderEvent : MonoBehaviour
{
    public Action<GameObject> onTriggerEnterEvent;
    public Action<GameObject> onTriggerStayEvent;

    public Action<GameObject> onTriggerExitEvent;


    void OnTriggerEnter2D(Collider2D col)
    {
        if (onTriggerEnterEvent != null)
        {
            onTriggerEnterEvent(col.gameObject);
        }
    }
    void OnTriggerStay2D(Collider2D col)
    {
        if (onTriggerStayEvent != null)
        {
            // Stay and exit also skip a null collider, while enter uses col without that check.
            if (col != null)
            {
                onTriggerStayEvent(col.gameObject);
            }
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (onTriggerExitEvent != null)
        {
            if (col != null)
            {
                onTriggerExitEvent(col.gameObject);
            }
        }
    }


}
