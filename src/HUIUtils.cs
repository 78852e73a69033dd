using UnityEngine;

/// <summary>
/// UI工具
/// </summary>
public class HUIUtils
{
    /// <summary>
    /// 页码分界范围
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public static float[] SplitNumToRange(int count)
    {
        // count of 1 gives the single point 0; count 4 gives 0, 1/3, 2/3, 1.
        float value = count > 1 ? 1f / (count - 1) : 0;
        float[] array = new float[count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = i * value;
        }
        return array;

    }


    /// <summary>
    /// 取距离最近的分界点
    /// </summary>
    /// <param name="num"></param>
    /// <param name="points"></param>
    /// <returns></returns>
    public static float LimitDistance(float num, float[] points)
    {
        // Starting at 1 works because points lie in 0..1; if no point is closer than 1, the first
        // point is returned.
        float min_distance = 1;
        float distance = min_distance;
        int index = 0;
        for (int i = 0; i < points.Length; i++)
        {
            distance = Mathf.Abs(points[i] - num);
            if (distance < min_distance)
            {
                min_distance = distance;
                index = i;
            }
        }
        return points[index];
    }

    /// <summary>
    /// 场景位置转换到2d UI上位置
    /// </summary>
    /// <param name="rectTransform"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector3 WorldToScreen(RectTransform rectTransform, Vector3 pos)
    {
        Vector3 world_pos = Camera.main.WorldToScreenPoint(pos);
        // Screen position as a fraction of the screen, then scaled to the parent canvas size, so
        // the result is measured from the canvas's lower-left corner.
        float xRate = world_pos.x / Screen.width;
        float yRate = world_pos.y / Screen.height;
        Vector3 canvasSize = rectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        return new Vector3(xRate * canvasSize.x, yRate * canvasSize.y, pos.z);
    }

    /// <summary>
    /// 屏幕坐标转世界坐标
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public static Vector3 ScreenToWorld(Vector3 pos)
    {
        Vector3 world_pos = Camera.main.ScreenToWorldPoint(pos);
        Debug.LogError(pos + "-" + world_pos);
        return world_pos;
    }

    public static Vector2 ScaleUIPosition(RectTransform rectTransform, Vector2 pos)
    {
        float xRate = pos.x / Screen.width;
        float yRate = pos.y / Screen.height;
        Vector3 canvasSize = rectTransform.GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        // Same fraction-to-canvas scaling as WorldToScreen, for a position already in screen
        // pixels.
        return new Vector3(xRate * canvasSize.x, yRate * canvasSize.y);
    }
}
