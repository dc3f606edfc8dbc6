/*
 * Gives one shared, lazily created instance for reading Unity's touch input: it reports or records
 * whether the first touch is moving, and checks for exactly one finger.
 */
using UnityEngine;

public class TouchHelper
{
    private static TouchHelper instance = null;
    private TouchHelper() { }
    private static readonly Object _lock_object = new Object();
    public static TouchHelper GetInstance()
    {
        lock (_lock_object)   // マルチスレッドで同時にアクセスされた時に別々にインスタンス作らないように排他制御
        {
            if (instance == null)
            {
                instance = new TouchHelper();
            }
        }

        return instance;
    }

    public bool IsTouchMove()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
                return true;
        }

        return false;
    }

    public void SetIsTouchMove()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // This only ever sets the flag to true. Nothing here sets it back to false.
            if (touch.phase == TouchPhase.Moved)
                OVal.isTouch = true;
        }
    }

    //指が画面に触れてたらtrueを返す
    public bool IsSingleTouch()
    {
        // The check needs exactly one finger, so two or more touches return false.
        if (Input.touchCount == 1)
        {

            return true;
        }

        return false;
    }

    public void Dispose()
    {
        Object.Destroy(_lock_object);
    }
}
