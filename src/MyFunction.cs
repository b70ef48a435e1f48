/*
 * Static helpers for 2D angles and distances that ignore z, for delayed and timed calls, and for
 * turning a DateTime into a second count.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class MyFunction
{
    /// <summary>
    /// 获取两个坐标点的方向夹角（-180~180）
    /// </summary>
    public static float Angle180(Vector3 direction)
    {
        // Angle from the +x axis, negated below it: (0,-1) gives -90 and (-1,0) gives 180.
        direction.z = 0;
        if (direction.y >= 0)
        {
            return Vector3.Angle(direction, Vector3.right);
        }
        else
        {
            return Vector3.Angle(direction, Vector3.right) * -1;
        }
    }
    /// <summary>
    /// 获取两个坐标点的方向夹角（0~360）
    /// </summary>
    public static float Angle360(Vector3 direction)
    {
        // Below the x axis the angle is taken from 360, so (0,-1) gives 270.
        direction.z = 0;
        if (direction.y >= 0)
        {
            return Vector3.Angle(direction, Vector3.right);
        }
        else
        {
            return 360 - Vector3.Angle(direction, Vector3.right);
        }
    }
    /// <summary>
    /// 获取两个坐标的距离
    /// </summary>
    public static float Distance(Vector3 pos1, Vector3 pos2)
    {
        pos1.z = 0;
        pos2.z = 0;
        return (pos1 - pos2).magnitude;
    }

    /// <summary>
    /// 延迟调用
    /// </summary>
    public static IEnumerator DelayDo(System.Action action, float DelayTime)
    {
        // Only waits when run through StartCoroutine.
        yield return new WaitForSeconds(DelayTime);
        action();
    }

    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // Seconds from the Unix epoch as adjusted by the current time zone, truncated to int.
        System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    /// <summary>
    /// 计算委托方法的运行时间
    /// </summary>
    public static void PrintActionTime(System.Action action)
    {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        action();
        sw.Stop();
        // Logs the elapsed milliseconds of one run of the action.
        UnityEngine.Debug.Log(sw.Elapsed.TotalMilliseconds);
    }
}
