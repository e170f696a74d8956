/*
 * Plain data holders for one UI element read from layout XML. CtrlDataParam describes a control
 * that gets its own GameObject, and CtrlScriptParam describes a component attached to an already
 * created object. NGUIPlus.LoadNode receives them from NGuiPlusImport, applies the transform,
 * name, collider and visibility fields itself, and passes the rest to its creation callbacks.
 * String fields such as tweenTarget or eventReceiver hold the names of other controls, queued and
 * resolved only after loading. Field initializers give the starting value of every setting.
 */
using UnityEngine;
/// <summary>
/// Settings for a control node; strType decides how SetCommonAttribute places it and which name
/// fields SetLaterRelationParam queues.
/// </summary>
public class CtrlDataParam
{
  public int nID = -1;
  /// <summary>
  /// Compared with exact strings such as "UIButton" or "UISlider" when rounding positions and
  /// queuing relations.
  /// </summary>
  public string strType;
  public string strAnchor;
  /// <summary>
  /// SetCommonAttribute copies this onto the GameObject name, which then becomes its key in the
  /// control maps, so two controls with the same name log an error and the later one replaces the
  /// earlier.
  /// </summary>
  public string strName;
  public int Layer;
  /// <summary>
  /// Applied with SetActive as the last step of SetCommonAttribute, after child nodes have been
  /// created.
  /// </summary>
  public bool bVisible = true;
  public bool bCollider;
  /// <summary>
  /// Copied to localPosition, rounded per axis unless strType is UILabel, Gameobject or UISprite;
  /// for example (10.6, -3.4, 0) becomes (11, -3, 0).
  /// </summary>
  public Vector3 pos = Vector3.zero;
  public Vector3 scale = Vector3.one;
  public Quaternion rotate = Quaternion.identity;
  /// <summary>
  /// Read only when bCollider is true; its center and size become those of the added BoxCollider.
  /// </summary>
  public Bounds bounds = new Bounds();
  public int nDepth;
  public Color color = Color.white;
  public int keepAspectRatio;
  public string text;
  public int nLineCount;
  public bool bPassWord;
  public int nSymbols;
  public int nEffect;//inline
  public int nHeight = 2;
  public int nLineWidth = 2;
  public int nPivot = 4;
  public int overflowMethod;
  public int spacingX;
  public int spacingY;
  public bool applyGradient;
  public int fontStyle;
  public float aspectRatio = 1f;
  /// <summary>
  /// Evaluated when each instance is constructed, so it takes whatever
  /// NGuiPlusImport.DefaultFontName holds at that moment.
  /// </summary>
  public string font = NGuiPlusImport.DefaultFontName;
  public string strSprite;
  public int spriteType;
  public bool invert;
  public bool bEncodeing = true;
  public Color effectColor = Color.black;
  public Vector2 effectDistance = Vector2.one;
  /// <summary>
  /// For a UIButton, a non-empty name here is queued as a relation target.
  /// </summary>
  public string tweenTarget;
  public Color gradientTop = Color.white;
  public Color gradientBottom = Color.white;
  public int keepCrispWhenShrunk = 1;
  public int fontSize = 16;
  public string strAtlas = NGuiPlusImport.DefaultAtlasName;
  public int fillDirection = 4;
  public float fillAmount = 1f;
  public bool fillCenter = true;
  public int leftType = 1;
  public int rightType = 1;
  public int centerType = 1;
  public int topType = 1;
  public int bottomType = 1;
  public int nMaxChars;
  public Color hoverColor = new Color(0.6f, 1f, 0.2f, 1f);
  public Color pressedColor = Color.grey;
  public Color disabledColor = Color.grey;
  public bool bEnable = true;// checked
  public float duration = 0.2f;
  public int nInputType;
  public bool autoCorrect;
  public bool useLabelTextAtStart;
  /// <summary>
  /// For a UIInput, this and eventReceiver are queued; the empty default queues nothing.
  /// </summary>
  public string inputLabel = string.Empty;
  public string eventReceiver;
  public string functionName;
  public string caratChar = "|";
  public string savedAs;
  public int validation;
  public string selectOnTab;
  public Color activeColor = Color.white;
  public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
  public Color selectionColor = new Color(1f, 0.8745098f, 0.5529412f, 0.5f);
  public int nClipping;
  public Vector2 clipSoftness = new Vector2(4f, 4f);
  public Vector4 clipRange = Vector4.zero;
  public int renderQueue;
  public bool generateNormals;
  public bool widgetsAreStatic;
  public bool cullWhileDragging;
  public bool alwaysOnScreen;
  public bool anchorOffset;
  public bool showInPanelTool = true;
  /// <summary>
  /// A UIScrollBar queues both background and foreground; a UISlider queues only foreground,
  /// together with thumb and eventReceiver.
  /// </summary>
  public string background;
  public string foreground;
  public int direction;
  public bool bInverted;
  public float scrollValue = 1f;
  public float barSize = 1f;
  public float alpha = 1f;
  public Vector2 fullSize = Vector2.zero;
  public int barFillDirection;
  public string normalSprite;
  public string hoverSprite;
  public string pressedSprite;
  public string disabledSprite;
  public float sliderValue = 1f;
  public bool halfPixelOffset = true;
  public string thumb;
  public int numberOfSteps;
  public string uiCamera;
  public int side = 8;
  public Vector2 relativeOffset = Vector2.zero;
  public Vector2 pixelOffset = Vector2.zero;
  /// <summary>
  /// For a UIAnchor, widgetContainer and panelContainer are each queued when non-empty.
  /// </summary>
  public string widgetContainer;
  public string panelContainer;
  //loop animation
  public bool runOnlyOnce;
  public bool createCollider;
  public bool playAutomatically;
  public int clipId;
  public string anim;
  public int spriteId;
  public Vector3 spritescale;
  public string collection;
}
/// <summary>
/// Settings for a component that AppendScript adds to the parent object; it gets no GameObject or
/// map entry of its own, and strType chooses which name fields are queued as relations.
/// </summary>
public class CtrlScriptParam
{
  public string strType;
  public string strName;
  public bool bEnable = true;//UITweener
  public bool bUserScript;// user class
  public float fDuration = 0.2f;//tweentransform duration
  public Color fromColor = Color.white;
  public Color toColor = Color.white;
  public bool ignoreTimeScale = true;
  public int method;
  public int style;
  public Vector3 from = Vector3.one;
  public Vector3 to = Vector3.one;
  public float fFrom = 1f;
  public float fTo = 1f;
  public float delay;
  public bool steeperCurves;
  public int tweenGroup;
  /// <summary>
  /// Queued for UIPlayTween, every Tween type, UIToggle and UIPopupList.
  /// </summary>
  public string eventReceiver;
  public string callWhenFinished;
  public int playDirection = 1;//play
  public bool bUpdateTable;
  public int disableWhenFinished;
  public bool resetOnPlay;
  public int ifDisabledOnPlay;
  public string strAudio;
  public AudioClip audio;
  public float fVolume = 1f;
  public float fPitch = 1f;
  public int trigger;
  public string tweenTarget;
  public Vector3 hover = Vector3.zero;//UIButtonOffset
  public Vector3 pressed = new Vector3(2f, -2f);
  public Color hoverColor = new Color(0.6f, 1f, 0.2f, 1f);//UIButtonColor
  public Color pressedColor = Color.grey;
  public bool bDisableDragIfFits;//UIScrollView
  /// <summary>
  /// For a UIScrollView, each non-empty scroll bar name becomes a separate queued relation.
  /// </summary>
  public string strHScrollBar;
  public string strVScrollBar;
  public int movement;
  /// <summary>
  /// Queued only for UIDragScrollView.
  /// </summary>
  public string strDraggablePanel;
  public int nArrangement;//grid arrangement
  public int nMaxPerLine;
  public bool bSorted;
  public bool keepWithinPanel;
  public bool animateSmoothly;
  public int columns;
  public int direction;
  public int group;
  public bool bRestrict = true;// SmoothDrag
  public bool bSmoothDragStart = true;
  public int nDragEffect = 2;
  /// <summary>
  /// For a UIToggle this is queued together with eventReceiver and checkSprite.
  /// </summary>
  public string radioButtonRoot;
  public Vector3 Scale = Vector3.one;//ScaleLabel
  public int nMomentumAmount = 35;
  public Vector2 relativePositionOnReset = Vector2.zero;
  public int nShowScroolBar = 1;
  public float scrollWheelFactor = 0.25f;
  public int nCellWidth  = 200;
  public int nCellHeight = 200;
  public bool bHideInactive = true;
  public string functionName;
  public string checkSprite;//UIToggle
  public bool instantTween;
  public bool startsChecked;
  public bool optionCanBeNone;
  public string atlas = NGuiPlusImport.DefaultAtlasName;
  public string font = NGuiPlusImport.DefaultFontName;
  public int fontSize = 16;
  /// <summary>
  /// The Vector3 literal converts implicitly to Vector2 by dropping z, giving (4, 4).
  /// </summary>
  public Vector2 padding = new Vector3(4,4);
  public float textScale = 1f;
  public Color textColor = Color.white;
  /// <summary>
  /// For a UIPopupList this is queued together with eventReceiver.
  /// </summary>
  public string textLabel;
  public string backgroundSprite;
  public string highlightSprite;
  public Color backgroundColor = Color.white;
  /// <summary>
  /// 152/255 is about 0.596 and 51/255 is 0.2, so this is close to the hoverColor default (0.6, 1,
  /// 0.2, 1).
  /// </summary>
  public Color highlightColor = new Color(152 / 255.0f, 1f, 51 / 255.0f, 1f);
  public bool isAnimated = true;
  public int position;
  public string[] strItems;
  public bool isLocalized;
  /// <summary>
  /// For a UIStretch this is queued together with widgetContainer and panelContainer.
  /// </summary>
  public string uiCamera;
  public Vector2 relativeSize = Vector2.one;
  public Vector2 initialSize = Vector2.one;
  public Vector2 borderPadding = Vector2.zero;
  public string widgetContainer;
  public string panelContainer;
  public bool recenterOnEnable = true;
  public bool runOnlyOnce;
  /// <summary>
  /// Queued for both UIButtonMessage and UIMessage.
  /// </summary>
  public string target;
  public bool targetUseMsgmethod;
  public bool useMethodInFirst;
  public bool includeChildren;
  public string functionCsharp;
  public string functionLua;

  public bool bFixedObjectUp;
  public bool bFixedStand;
  public bool bCameraLookAt;
  public int FrontAxis;
  public int RatationMode;
}
