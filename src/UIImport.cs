/*
 * Copies stored control and script settings onto NGUI components. InitCtrl(Component,
 * CtrlDataParam) and InitScript(Component, CtrlScriptParam) try the component against each
 * supported type with an as-cast. A failed cast yields null, and the matching typed overload
 * returns at once, so only overloads whose type fits the component do any work. Integer fields of
 * the parameter objects are cast straight to NGUI enums, and named assets such as fonts, atlases
 * and audio clips are looked up by name through NGUIResourceMgr. The label and sprite setters
 * first apply the shared UIWidget fields and then their own.
 */
using UnityEngine;

/// <summary>
/// Holds no state; every member is static and writes only to the component passed in.
/// </summary>
public class UIImport
{
    /// <summary>
    /// Every cast is tried in turn, with no stop at the first match, so a component that is an
    /// instance of several listed types receives every matching overload. Each as-cast has its own
    /// static type, and that type picks the typed overload at compile time. Passing the Component
    /// itself would resolve back to this method. UIWidget is not in the list, so a plain widget
    /// gets nothing here; its fields are set only through the UILabel and UISprite overloads.
    /// </summary>
    public static void InitCtrl(Component obj, CtrlDataParam param)
    {
        InitCtrl(obj as UIPanel, param);
        InitCtrl(obj as UILabel, param);
        InitCtrl(obj as UISprite, param);
        InitCtrl(obj as UIButton, param);
        InitCtrl(obj as UIInput, param);
        InitCtrl(obj as UIScrollBar, param);
        InitCtrl(obj as UIAnchor, param);
        InitCtrl(obj as UIImageButton, param);
        InitCtrl(obj as UISlider, param);
    }

    /// <summary>
    /// Uses the same as-cast dispatch as InitCtrl, but over behaviour scripts rather than drawn
    /// controls. A component of a type not listed here passes through unchanged.
    /// </summary>
    public static void InitScript(Component script, CtrlScriptParam param)
    {
        InitScript(script as TweenColor, param);
        InitScript(script as UIPlaySound, param);
        InitScript(script as UIScrollView, param);
        InitScript(script as UIGrid, param);
        InitScript(script as UITable, param);
        InitScript(script as UIButtonOffset, param);
        InitScript(script as UIButtonScale, param);
        InitScript(script as UIButtonColor, param);
        InitScript(script as UIToggle, param);
        InitScript(script as UIPopupList, param);
        InitScript(script as UIPlayTween, param);
        InitScript(script as TweenScale, param);
        InitScript(script as TweenRotation, param);
        InitScript(script as TweenAlpha, param);
        InitScript(script as TweenPosition, param);
        InitScript(script as UIButtonMessage, param);
        InitScript(script as UIStretch, param);
        InitScript(script as UIMessage, param);
    }

    /// <summary>
    /// 设置NGUI UIPanel裁剪脚本参数
    /// </summary>
    public static void InitCtrl(UIPanel panel, CtrlDataParam param)
    {
        if (panel == null)
        {
            return;
        }
        // C# accepts any int in an enum cast. A value with no matching enum member is stored as it
        // is rather than rejected, and the same holds for every enum cast below.
        panel.clipping = (UIDrawCall.Clipping)param.nClipping;
        panel.clipSoftness = param.clipSoftness;
        // clipRange becomes the base clip region, whose z and w are the clip width and height.
        // UILoopScrollView later divides these by the cell size to decide how many cells to build.
        panel.baseClipRegion = param.clipRange;
        panel.showInPanelTool = param.showInPanelTool;
        panel.generateNormals = param.generateNormals;
        panel.widgetsAreStatic = param.widgetsAreStatic;
        panel.cullWhileDragging = param.cullWhileDragging;
        panel.alwaysOnScreen = param.alwaysOnScreen;
        panel.anchorOffset = param.anchorOffset;
        // Panel depth orders whole panels against each other. The UIWidget overload reads the same
        // nDepth field for the depth of a single widget.
        panel.depth = param.nDepth;
    }

    /// <summary>
    /// 设置NGUI UIWidget裁剪参数
    /// </summary>
    public static void InitCtrl(UIWidget ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }

        // This overload is reached only from the UILabel and UISprite overloads. They call it
        // first so that their own settings land on top of these shared ones.
        ctrl.pivot = (UIWidget.Pivot)param.nPivot;
        ctrl.color = param.color;
        ctrl.depth = param.nDepth;
        ctrl.aspectRatio = param.aspectRatio;
        // The widget width is read from nLineWidth and the height from nHeight; there is no
        // separate width field.
        ctrl.width = param.nLineWidth;
        ctrl.height = param.nHeight;
    }

    /// <summary>
    /// 设置NGUI UILabel裁剪参数
    /// </summary>
    public static void InitCtrl(UILabel label, CtrlDataParam param)
    {
        if (label == null)
        {
            return;
        }
        // The cast to UIWidget is what selects the widget overload. Writing InitCtrl(label, param)
        // would resolve to this same method and recurse without end.
        InitCtrl(label as UIWidget, param);

        label.fontSize = param.fontSize;
        label.fontStyle = (FontStyle)param.fontStyle;
        label.text = param.text;
        // The font is looked up by name on every call. Whatever GetFont returns for that name
        // replaces the current bitmap font.
        label.bitmapFont = NGUIResourceMgr.GetFont(param.font);
        label.maxLineCount = param.nLineCount;
        label.supportEncoding = param.bEncodeing;
        label.effectStyle = (UILabel.Effect)param.nEffect;
        label.effectColor = param.effectColor;
        label.effectDistance = param.effectDistance;
        label.gradientTop = param.gradientTop;
        label.gradientBottom = param.gradientBottom;
        // Overflow and crispness arrive as plain integers and are cast to the UILabel enums.
        label.overflowMethod = (UILabel.Overflow)param.overflowMethod;
        label.keepCrispWhenShrunk = (UILabel.Crispness)param.keepCrispWhenShrunk;
        label.spacingX = param.spacingX;
        label.spacingY = param.spacingY;
        label.applyGradient = param.applyGradient;
    }

    /// <summary>
    /// 设置NGUI UISprite裁剪参数
    /// </summary>
    public static void InitCtrl(UISprite ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // As in the label overload, the cast picks the shared widget setter, which runs before the
        // sprite-specific fields.
        InitCtrl(ctrl as UIWidget, param);

        // The atlas comes from NGUIResourceMgr by the name in strAtlas. The sprite name is then
        // set as a plain string.
        ctrl.atlas = NGUIResourceMgr.GetAtlas(param.strAtlas);
        ctrl.spriteName = param.strSprite;
        ctrl.type = (global::UIBasicSprite.Type)param.spriteType;
        ctrl.fillDirection = (global::UIBasicSprite.FillDirection)param.fillDirection;
        ctrl.fillAmount = param.fillAmount;
        ctrl.invert = param.invert;
        ctrl.centerType = (global::UIBasicSprite.AdvancedType)(param.fillCenter ? 1 : 0);
        ctrl.leftType = (global::UIBasicSprite.AdvancedType)param.leftType;
        ctrl.rightType = (global::UIBasicSprite.AdvancedType)param.rightType;
        ctrl.centerType = (global::UIBasicSprite.AdvancedType)param.centerType;
        ctrl.topType = (global::UIBasicSprite.AdvancedType)param.topType;
        ctrl.bottomType = (global::UIBasicSprite.AdvancedType)param.bottomType;
    }

    /// <summary>
    /// 设置NGUI UIButton裁剪参数
    /// </summary>
    public static void InitCtrl(UIButton ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // For buttons, only the three tint colours and the tween duration between them are copied.
        ctrl.disabledColor = param.disabledColor;
        ctrl.pressed = param.pressedColor;
        ctrl.hover = param.hoverColor;
        ctrl.duration = param.duration;
    }

    /// <summary>
    /// 设置NGUI UIInput裁剪参数
    /// </summary>
    public static void InitCtrl(UIInput ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        ctrl.characterLimit = param.nMaxChars;
        ctrl.caretColor = param.caretColor;
        ctrl.selectionColor = param.selectionColor;
        ctrl.savedAs = param.savedAs;
        ctrl.validation = (UIInput.Validation)param.validation;

        // bPassWord wins over autoCorrect, so with both true the field becomes a password field.
        // The raw nInputType is used only when both are false. For example, bPassWord false and
        // autoCorrect true gives AutoCorrect whatever nInputType holds.
        if (param.bPassWord || param.autoCorrect)
        {
            if (param.bPassWord)
            {
                ctrl.inputType = UIInput.InputType.Password;
            }
            else
            {
                ctrl.inputType = UIInput.InputType.AutoCorrect;
            }
        }
        else
        {
            ctrl.inputType = (UIInput.InputType)param.nInputType;
        }
    }

    /// <summary>
    /// 设置NGUI UIScrollBar裁剪参数
    /// </summary>
    public static void InitCtrl(UIScrollBar ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        ctrl.value = param.scrollValue;
        ctrl.barSize = param.barSize;
        ctrl.alpha = param.alpha;
        ctrl.numberOfSteps = param.numberOfSteps;
        // When direction or bInverted is set, those two fields choose the fill direction and
        // barFillDirection is ignored. Direction 0 means horizontal and any other value vertical,
        // and bInverted picks the reversed side. Direction 1 with bInverted true gives
        // BottomToTop, and direction 0 with bInverted true gives RightToLeft. Only direction 0
        // with bInverted false falls through to the barFillDirection cast.
        if (param.direction != 0 || param.bInverted)
        {
            if (param.direction == 0)
            {
                ctrl.fillDirection = param.bInverted 
                    ? UIScrollBar.FillDirection.RightToLeft 
                    : UIScrollBar.FillDirection.LeftToRight;
            }
            else
            {
                ctrl.fillDirection = param.bInverted 
                    ? UIScrollBar.FillDirection.BottomToTop
                    : UIScrollBar.FillDirection.TopToBottom;
            }
        }
        else
        {
            ctrl.fillDirection = (UIProgressBar.FillDirection)param.barFillDirection;
        }
    }

    /// <summary>
    /// 设置NGUI UIImageButton裁剪参数
    /// </summary>
    public static void InitCtrl(UIImageButton ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // Only the four state sprite names are copied. They are stored as names and not looked up
        // here.
        ctrl.normalSprite = param.normalSprite;
        ctrl.hoverSprite = param.hoverSprite;
        ctrl.pressedSprite = param.pressedSprite;
        ctrl.disabledSprite = param.disabledSprite;
    }

    /// <summary>
    /// 设置NGUI UISlider裁剪参数
    /// </summary>
    public static void InitCtrl(UISlider ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // The slider reads barFillDirection and numberOfSteps, the same fields the scroll bar
        // overload uses.
        ctrl.fillDirection = (UIProgressBar.FillDirection)param.barFillDirection;
        ctrl.numberOfSteps = param.numberOfSteps;
    }

    /// <summary>
    /// 设置NGUI UIAnchor裁剪参数
    /// </summary>
    public static void InitCtrl(UIAnchor ctrl, CtrlDataParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // The anchor side is cast from an int. The relative and pixel offsets are copied
        // unchanged, and runOnlyOnce decides whether the anchor keeps updating after its first
        // run.
        ctrl.side = (global::UIAnchor.Side)param.side;
        ctrl.relativeOffset = param.relativeOffset;
        ctrl.pixelOffset = param.pixelOffset;
        ctrl.runOnlyOnce = param.runOnlyOnce;
    }

    /// <summary>
    /// 设置NGUI TweenColor脚本参数
    /// </summary>
    public static void InitScript(TweenColor script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // Unlike the other tween overloads, the colour tween takes its end values from fromColor
        // and toColor.
        script.duration = param.fDuration;
        script.from = param.fromColor;
        script.to = param.toColor;
        script.method = (UITweener.Method)param.method;
        script.style = (UITweener.Style)param.style;
        script.ignoreTimeScale = param.ignoreTimeScale;
        script.delay = param.delay;
        script.steeperCurves = param.steeperCurves;
        script.tweenGroup = param.tweenGroup;
        // The finish callback is copied as given; this code neither resolves it nor checks it.
        script.callWhenFinished = param.callWhenFinished;
    }

    /// <summary>
    /// 设置NGUI UIButtonColor脚本参数
    /// </summary>
    public static void InitScript(UIButtonColor script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // The colour-tint script takes the same duration, hover and pressed colour fields that the
        // UIButton control overload uses.
        script.duration = param.fDuration;
        script.hover = param.hoverColor;
        script.pressed = param.pressedColor;
    }

    /// <summary>
    /// 设置NGUI UIButtonOffset脚本参数
    /// </summary>
    public static void InitScript(UIButtonOffset script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // The offset script reads the same hover and pressed fields as the UIButtonScale overload
        // below, so the two differ only in how the component reads the values.
        script.duration = param.fDuration;
        script.hover = param.hover;
        script.pressed = param.pressed;
    }

    /// <summary>
    /// 设置NGUI UIButtonScale脚本参数
    /// </summary>
    public static void InitScript(UIButtonScale script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.duration = param.fDuration;
        script.hover = param.hover;
        script.pressed = param.pressed;
    }

    /// <summary>
    /// 设置NGUI UIPlaySound脚本参数
    /// </summary>
    public static void InitScript(UIPlaySound script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // The clip is looked up by name in NGUIResourceMgr. Pitch, volume and trigger are copied
        // as numbers, and the trigger is cast to the UIPlaySound enum.
        script.audioClip = NGUIResourceMgr.GetAudioClip(param.strAudio);
        script.pitch = param.fPitch;
        script.volume = param.fVolume;
        script.trigger = (UIPlaySound.Trigger)param.trigger;
    }

    /// <summary>
    /// 设置NGUI UIScrollView脚本参数
    /// </summary>
    public static void InitScript(UIScrollView script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.restrictWithinPanel = param.bRestrict;
        script.disableDragIfFits = param.bDisableDragIfFits;
        script.smoothDragStart = param.bSmoothDragStart;
        // Drag effect, scroll bar visibility and movement axis are all cast from ints to their
        // UIScrollView enums.
        script.dragEffect = (UIScrollView.DragEffect)param.nDragEffect;    
        script.momentumAmount = param.nMomentumAmount;   
        script.relativePositionOnReset = param.relativePositionOnReset;
        script.showScrollBars = (UIScrollView.ShowCondition)param.nShowScroolBar;
        script.scrollWheelFactor = param.scrollWheelFactor;
        script.movement = (UIScrollView.Movement)param.movement;
    }

    /// <summary>
    /// 设置NGUI UIGrid脚本参数
    /// </summary>
    public static void InitScript(UIGrid script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // UILoopScrollView reads a grid's arrangement and cell size once, in its Awake. Values set
        // here after that Awake do not reach its layout maths.
        script.arrangement = (UIGrid.Arrangement)param.nArrangement;
        script.maxPerLine = param.nMaxPerLine;
        script.cellWidth = param.nCellWidth;
        script.cellHeight = param.nCellHeight;
        script.sorted = param.bSorted;
        script.hideInactive = param.bHideInactive;
        script.keepWithinPanel = param.keepWithinPanel;
        script.animateSmoothly = param.animateSmoothly;
    }

    /// <summary>
    /// 设置NGUI UITable脚本参数
    /// </summary>
    public static void InitScript(UITable ctrl, CtrlScriptParam param)
    {
        if (ctrl == null)
        {
            return;
        }
        // The table takes hideInactive and keepWithinPanel from the same fields as the grid
        // overload, plus its own columns, direction and padding.
        ctrl.columns = param.columns;
        ctrl.direction = (UITable.Direction)param.direction;
        ctrl.padding = param.padding;
        ctrl.hideInactive = param.bHideInactive;
        ctrl.keepWithinPanel = param.keepWithinPanel;
    }

    /// <summary>
    /// 设置NGUI UIToggle脚本参数
    /// </summary>
    public static void InitScript(UIToggle script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.startsActive = param.startsChecked;
        script.optionCanBeNone = param.optionCanBeNone;
        script.group = param.group;
        script.instantTween = param.instantTween;
        script.functionLua = param.functionLua;
        // This assignment runs last and switches the whole toggle behaviour on or off. With
        // bEnable false, the values above are stored but the toggle does not run.
        script.enabled = param.bEnable;
    }

    /// <summary>
    /// 设置NGUI UIPopupList脚本参数
    /// </summary>
    public static void InitScript(UIPopupList script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // Atlas and font are looked up by name, like the label and sprite overloads.
        script.atlas = NGUIResourceMgr.GetAtlas(param.atlas);
        script.bitmapFont = NGUIResourceMgr.GetFont(param.font);
        script.backgroundSprite = param.backgroundSprite;
        script.highlightSprite = param.highlightSprite;
        script.position = (UIPopupList.Position)param.position;
        script.padding = param.padding;
        script.textColor = param.textColor;
        script.backgroundColor = param.backgroundColor;
        script.highlightColor = param.highlightColor;
        script.isAnimated = param.isAnimated;
        script.isLocalized = param.isLocalized;
        script.fontSize = param.fontSize;

        // strItems must be non-null. Non-empty entries are added after whatever items the list
        // already holds, and null or empty strings are skipped without leaving a gap. Running this
        // twice on one popup adds the entries a second time.
        for (int i = 0; i < param.strItems.Length; ++i )
        {
            if (!string.IsNullOrEmpty(param.strItems[i]))
            {
                script.items.Add(param.strItems[i]);
            }
        }
    }

    /// <summary>
    /// 设置NGUI UIButtonMessage脚本参数
    /// </summary>
    public static void InitScript(UIButtonMessage script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // The function name and the child flag are copied, and the trigger is cast from an int to
        // the UIButtonMessage enum.
        script.functionName = param.functionName;
        script.includeChildren = param.includeChildren;
        script.trigger = (UIButtonMessage.Trigger)param.trigger;
    }

    /// <summary>
    /// 设置NGUI TweenScale脚本参数
    /// </summary>
    public static void InitScript(TweenScale script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }

        script.duration = param.fDuration;
        script.from = param.from;
        script.to = param.to;
        script.method = (UITweener.Method)param.method;
        script.style = (UITweener.Style)param.style;
        script.ignoreTimeScale = param.ignoreTimeScale;
        script.delay = param.delay;
        script.steeperCurves = param.steeperCurves;
        script.tweenGroup = param.tweenGroup;
        script.callWhenFinished = param.callWhenFinished;
        // Of the tween overloads, only the scale tween also sets updateTable.
        script.updateTable = param.bUpdateTable;
    }

    /// <summary>
    /// 设置NGUI TweenRotation脚本参数
    /// </summary>
    public static void InitScript(TweenRotation script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.duration = param.fDuration;
        script.from = param.from;
        script.to = param.to;
        script.method = (UITweener.Method)param.method;
        script.style = (UITweener.Style)param.style;
        script.ignoreTimeScale = param.ignoreTimeScale;
        script.delay = param.delay;
        script.steeperCurves = param.steeperCurves;
        script.tweenGroup = param.tweenGroup;
        script.callWhenFinished = param.callWhenFinished;
    }

    /// <summary>
    /// 设置NGUI TweenAlpha脚本参数
    /// </summary>
    public static void InitScript(TweenAlpha script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.duration = param.fDuration;
        // The alpha tween uses the scalar fFrom and fTo fields rather than the vector from and to
        // fields.
        script.from = param.fFrom;
        script.to = param.fTo;
        script.method = (UITweener.Method)param.method;
        script.style = (UITweener.Style)param.style;
        script.ignoreTimeScale = param.ignoreTimeScale;
        script.delay = param.delay;
        script.steeperCurves = param.steeperCurves;
        script.tweenGroup = param.tweenGroup;
        script.callWhenFinished = param.callWhenFinished;
    }

    /// <summary>
    /// 设置NGUI TweenPosition脚本参数
    /// </summary>
    public static void InitScript(TweenPosition script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.duration = param.fDuration;
        script.from = param.from;
        script.to = param.to;
        script.method = (UITweener.Method)param.method;
        script.style = (UITweener.Style)param.style;
        script.ignoreTimeScale = param.ignoreTimeScale;
        script.delay = param.delay;
        script.steeperCurves = param.steeperCurves;
        script.tweenGroup = param.tweenGroup;
        script.callWhenFinished = param.callWhenFinished;
    }

    /// <summary>
    /// 设置NGUI UIPlayTween脚本参数
    /// </summary>
    public static void InitScript(UIPlayTween script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.tweenGroup = param.tweenGroup;
        // Trigger, play direction, disable condition and enable condition are cast from ints to
        // the AnimationOrTween enums.
        script.trigger = (AnimationOrTween.Trigger)param.trigger;
        script.playDirection = (AnimationOrTween.Direction)param.playDirection;
        script.disableWhenFinished = (AnimationOrTween.DisableCondition)param.disableWhenFinished;
        script.resetOnPlay = param.resetOnPlay;
        script.includeChildren = param.includeChildren;
        script.ifDisabledOnPlay = (AnimationOrTween.EnableCondition)param.ifDisabledOnPlay;
    }

    /// <summary>
    /// 设置NGUI UIStretch脚本参数
    /// </summary>
    public static void InitScript(UIStretch script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        script.style = (UIStretch.Style)param.style;
        script.relativeSize = param.relativeSize;
        script.initialSize = param.initialSize;
        script.borderPadding = param.borderPadding;
        script.runOnlyOnce = param.runOnlyOnce;
    }

    /// <summary>
    /// 设置NGUI UIMessage脚本参数
    /// </summary>
    public static void InitScript(UIMessage script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
        // The trigger is cast from an int. The message target settings and the Lua and C# function
        // strings are then copied across, with useMethodInFirst feeding UseMethodInFirst and
        // functionCsharp feeding functionCSharp.
        script.trigger = (UIMessage.Trigger)param.trigger;
        script.functionName = param.functionName;
        script.targetUseMsgmethod = param.targetUseMsgmethod;
        script.UseMethodInFirst = param.useMethodInFirst;
        script.includeChildren = param.includeChildren;
        script.functionLua = param.functionLua;
        script.functionCSharp = param.functionCsharp;
    }

    public static void InitScript(UICenterOnChild script, CtrlScriptParam param)
    {
        if (script == null)
        {
            return;
        }
    }
}
