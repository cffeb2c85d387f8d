/*
 * Holds tag name constants and an extension that pulls typed values out of object argument arrays.
 */
using UnityEngine;
using System.Linq;


public static class Util
{
    #region 태그

    public const string TAG_BULLET = "Bullet";
    public const string TAG_ENEMY = "Enemy";
    public const string TAG_PLAYER = "Player";
    public const string TAG_DUMMYBULLET = "DummyBullet";

    #endregion


    /// <summary>
    /// object[] 구조체에서 args 추출 메서드
    /// </summary>
    public static T ExtractArg<T>(this object[] args, int idx = -1)
    {
        if (args == null || args.Length == 0)
            return default;
        // With idx -1 it returns the first element of type T, so ExtractArg<Action>() on {"Hi",
        // action} yields action.
        if (idx == -1)
            return (T)args.FirstOrDefault(x => x is T);

        if (idx < args.Length)
            return (T)args[idx];

        return default;
    }
}
