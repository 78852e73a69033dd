using UnityEngine;

/// <summary>
/// A panel inside a window: OnCreate runs once, before the panel is first shown; OnDisplay each
/// time it is shown; OnShut each time it is shut.
/// </summary>
public class UIPanel : MonoBehaviour
{
    private bool isCreate;

    protected virtual void OnCreate()
    {
    }

    protected virtual void OnDisplay()
    {
    }

    public virtual void OnShut()
    {
    }

    public void Display()
    {
        if (!isCreate)
        {
            isCreate = true;
            OnCreate();
        }
        gameObject.SetActive(true);
        OnDisplay();
    }

    public void Shut()
    {
        OnShut();
        gameObject.SetActive(false);
    }
}
