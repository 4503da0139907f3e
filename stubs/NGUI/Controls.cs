// Stand-in for NGUI: the controls (UIButton, UIToggle, UIProgressBar, UISlider, UIScrollBar, UIInput) and the
// click helpers UIButtonMessage and UIPlaySound. A control keeps its state and calls its EventDelegate list
// (onClick, onChange) when UICamera sends it OnClick or its value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] Color mDefaultColor = Color.white;
    [SerializeField] bool mDefaultColorSet;
    [SerializeField] string mNormalSprite;
    [SerializeField] bool mIsEnabled = true;

    void Awake()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
        if (!mDefaultColorSet)
        {
            UIWidget w = TargetWidget();
            if (w != null) mDefaultColor = w.color;
            mDefaultColorSet = true;
        }
    }

    UIWidget TargetWidget()
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        return go.GetComponent<UIWidget>();
    }

    // The colour the target widget has while the button is enabled.
    public Color defaultColor
    {
        get { return mDefaultColor; }
        set
        {
            mDefaultColor = value;
            mDefaultColorSet = true;
            UpdateColor();
        }
    }

    // The sprite the target sprite shows while the button is not touched.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            GameObject go = tweenTarget != null ? tweenTarget : gameObject;
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    // Whether touches reach the button: its collider (when it has one) is turned off with it.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null ? col.enabled : mIsEnabled;
        }
        set
        {
            mIsEnabled = value;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            UpdateColor();
        }
    }

    void UpdateColor()
    {
        UIWidget w = TargetWidget();
        if (w != null) w.color = isEnabled ? mDefaultColor : disabledColor;
    }

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    // NGUI's older form of the notification, which UIToggle keeps: functionName on the receiver gets the new state.
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    [SerializeField] bool mIsActive;
    bool mStarted;

    void Start()
    {
        mStarted = true;
        value = startsActive;
    }

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
                return;
            }
            if (mIsActive == value) return;
            mIsActive = value;
            EventDelegate.Execute(onChange);
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName, mIsActive, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    // The bar whose onChange list is running.
    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] float mValue = 1f;

    // The filled part, 0 to 1.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            UIProgressBar before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIScrollBar : UISlider
{
}

public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";

    // The text typed in; the label under the input shows it.
    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (mValue == v) return;
            mValue = v;
            UILabel label = GetComponentInChildren<UILabel>();
            if (label != null) label.text = v;
        }
    }

    public string text { get { return value; } set { this.value = value; } }
}

// Sends functionName to target (or to this object) when the object is clicked, with this object as argument.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (!enabled || string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

// Plays its clip when the object is clicked (or when Play is called).
public class UIPlaySound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;
    public float pitch = 1f;

    void OnClick()
    {
        if (enabled) Play();
    }

    public void Play()
    {
        NGUITools.PlaySound(audioClip, volume, pitch);
    }
}
