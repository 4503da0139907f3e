/*
 * Declares delegate types and enums, grouped by namespace, that other code uses for callback
 * signatures and named constants; no method runs and no state is kept here. A delegate only fixes
 * a callback's shape, so any method with matching parameters and return type can be passed.
 * PropChangeCallback and PropChangeDetector both take a UnitProperty key with original and current
 * values. The first adds an int instigator and returns an object; the second returns a bool.
 */
using System;


#region NGUI

public delegate void ViewCloseCallback();

/// <summary>
/// With no explicit values, OK is 0 and Cancel is 1, so default(UserActionEnum) is OK.
/// </summary>
public enum UserActionEnum
{
    OK,
    Cancel
}

/// <summary>
/// 回调函数
/// </summary>
public delegate void Callback();
/// <summary>
/// 带参回调
/// </summary>
public delegate void Callback<T>(T arg1);
/// <summary>
/// 带参回调
/// </summary>
public delegate void Callback<T, U>(T arg1, U arg2);
/// <summary>
/// 带参回调
/// </summary>
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
/// <summary>
/// 带返回参数
/// </summary>
public delegate string LogicUpdate(string state);
/// <summary>
/// LogicCallback takes the same string state as LogicUpdate but returns void, so a handler can read
/// the state but cannot hand back a replacement.
/// </summary>
public delegate void LogicCallback(string state);

public delegate void stringDelegate(string s);
public delegate void boolStringDelegate(bool b, string s);
public delegate void string2Delegate(string s1, string s2);
public delegate void intDelegate(int i);
public delegate void floatDelegate(float f);
public delegate void boolDelegate(bool b);
public delegate void objectDelegate(object o);
public delegate void objectStringDelegate(object o, string s);
public delegate void objectsDelegate(object[] os);
public delegate void voidDelegate();
public delegate void assetBundleDelegate(UnityEngine.AssetBundle ab);
public delegate void CommonCallback();

public delegate void CompleteCallback();

/// <summary>
/// The return type is object rather than void, so each handler yields a value after seeing the
/// change from origValue to curValue made by the int instigator.
/// </summary>
public delegate object PropChangeCallback(UnitProperty prop, object origValue,
    object curValue, int instigator);

/// <summary>
/// Takes the same first three parameters as PropChangeCallback, without the instigator, and answers
/// with a bool for that change.
/// </summary>
public delegate bool PropChangeDetector(UnitProperty prop, object origValue,
    object curValue);

/// <summary>
/// The second argument is untyped, so the handler must cast param itself.
/// </summary>
public delegate void ParseAssert(UnityEngine.Object assert, object param);

/// <summary>
/// Values start at 1, so default(defaultDataEnume), which is 0, matches no named member.
/// </summary>
public enum defaultDataEnume
{
    Resource = 1,
    Monster = 2,
}
#endregion

namespace ChartboostSDK
{
    public enum CBClickError
    {
        UriInvalid,
        UriUnrecognized,
        AgeGateFailure,
        Internal
    }

    /// <summary>
    /// Explicit values run 1 to 5, so 0 is unnamed here as well.
    /// </summary>
    public enum CBLevelType
    {
        HIGHEST_LEVEL_REACHED = 1,
        CURRENT_AREA = 2,
        CHARACTER_LEVEL = 3,
        OTHER_SEQUENTIAL = 4,
        OTHER_NONSEQUENTIAL = 5
    }

    public enum CBStatusBarBehavior
    {
        Ignore,
        RespectButtons,
        Respect
    }
}

namespace SponsorPay
{
    public enum SPLogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off
    }


    public enum SPUserGender
    {
        male,
        female,
        other
    }

    public enum SPUserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum SPUserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }

    public enum SPUserConnection
    {
        wifi,
        /// <summary>
        /// The underscore form is needed because a C# identifier cannot start with a digit.
        /// </summary>
        three_g
    }

    public enum SPUserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum SPUserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }
}


namespace LitJson
{
    /// <summary>
    /// Internal, so only code in the same assembly can use it.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    /// <summary>
    /// Info is a MemberInfo, which can describe a field or a property; IsField records which one,
    /// and Type holds a separate Type value.
    /// </summary>
    internal struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public Type Type;
    }
}


#region tk2d

namespace tk2dRuntime
{
    public interface ISpriteCollectionForceBuild
    {
        bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
        void ForceBuild();
    }
}

#endregion

namespace AnimationOrTween
{
    /// <summary>
    /// The values are signed: Reverse is -1 and Forward is +1, so default(Direction) is Toggle (0).
    /// </summary>
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    /// <summary>
    /// Shares the integers of Direction: DisableAfterReverse is -1 like Reverse and
    /// DisableAfterForward is 1 like Forward, so the two enums compare equal after casting to int.
    /// </summary>
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
