/*
 * Turns layout nodes, already parsed into Hashtables of string attributes, into parameter objects
 * for widgets and attached scripts, and converts vectors and colors between text and Unity values.
 * GetParam handles every node except one named "Script", and GetScriptParam handles only that
 * name, so when neither throws, exactly one of the two returns a non-null result for a given node.
 * Both read each known attribute only if its key is present, parse it with the Get helpers below,
 * and leave absent attributes at whatever the parameter object starts with. The Transform methods
 * write the bare comma-separated text that those helpers split. The only shared state is the
 * static default names and the color prefix.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public partial class NGuiPlusImport
{
	/// <summary>
	/// Both defaults are public, static and not readonly, so an assignment anywhere changes the
	/// value every later reader sees.
	/// </summary>
	public static string DefaultFontName = "3500Font";
	public static string DefaultAtlasName = "main";
	
	/// <summary>
	/// Prefix that GetColor strips before reading the four channels; it is searched with
	/// LastIndexOf, so only the last occurrence in the text counts.
	/// </summary>
	static string headColor="RGBA";
	
	/// <summary>
	/// Returns null for a "Script" node and otherwise a new CtrlDataParam filled key by key. Each
	/// value is cast to string, so a non-string value throws InvalidCastException, and a malformed
	/// number throws FormatException instead of being skipped. int.Parse and float.Parse here run
	/// without a format provider and so use the current culture; only GetColor parses with the
	/// invariant culture.
	/// </summary>
	public static CtrlDataParam GetParam(Hashtable val)
	{
		CtrlDataParam param = new CtrlDataParam();
		
		// The "as" cast yields null for a missing or non-string name instead of throwing; a null
		// name is not "Script", so such a node is handled here as a widget.
		param.strName = val[XMLHandler.NODE_NAME] as string;
		if(param.strName == "Script") return null;
		
		if(val.ContainsKey("Type"))
		{
			string strContrType = (string)val["Type"];
			param.strType = NGUIXmlDefine.TranslateType(strContrType);			
		}
		if (val.ContainsKey("Anchor"))
			param.strAnchor = (string)val["Anchor"];
		if (val.ContainsKey("Pos"))
			param.pos = GetVec3((string)val["Pos"]);
		if (val.ContainsKey("Rotate"))
		{
			// The four numbers go straight into the quaternion's x, y, z and w and are not Euler
			// angles: "0,0,0,1" means no rotation. Text with fewer than four parts gives an
			// all-zero quaternion, not the identity.
			Vector4 axis = GetVec4((string)val["Rotate"]);
			param.rotate = new Quaternion(axis.x,axis.y,axis.z,axis.w);
		}
		
		if (val.ContainsKey("Scale"))
			param.scale = GetVec3((string)val["Scale"]);
		if(val.ContainsKey("Visible"))
			param.bVisible = int.Parse((string)val["Visible"]) == 0? false:true;
		if(val.ContainsKey("Collider"))
			param.bCollider = GetBounds((string)val["Collider"],out param.bounds);
		if(val.ContainsKey("Depth"))
			param.nDepth = int.Parse((string)val["Depth"]);
		if(val.ContainsKey("LineWidth"))
			param.nLineWidth = int.Parse((string)val["LineWidth"]);
		// Width writes the same field as LineWidth and is read after it, so when a node has both,
		// the Width value is the one kept.
		if(val.ContainsKey("Width"))
			param.nLineWidth = int.Parse((string)val["Width"]);
		if(val.ContainsKey("Pivot"))
			param.nPivot = int.Parse((string)val["Pivot"]);
		if(val.ContainsKey("ColorTint"))
			param.color = GetColor((string)val["ColorTint"]);
		if(val.ContainsKey("Height"))
			param.nHeight = int.Parse((string)val["Height"]);
		if(val.ContainsKey("aspectRatio"))
			param.aspectRatio = float.Parse((string)val["aspectRatio"]);
		if(val.ContainsKey("keepAspectRatio"))
			param.keepAspectRatio = int.Parse((string)val["keepAspectRatio"]);
		if(val.ContainsKey("Font"))
			param.font = (string)val["Font"];
		if(val.ContainsKey("LineCount"))
			param.nLineCount = int.Parse((string)val["LineCount"]);
		if(val.ContainsKey("PassWord"))
			param.bPassWord = int.Parse((string)val["PassWord"]) == 0?false:true;
		if(val.ContainsKey("Encodeing"))
			param.bEncodeing = int.Parse((string)val["Encodeing"]) == 0?false:true;
		if(val.ContainsKey("Symbols"))
			param.nSymbols = int.Parse((string)val["Symbols"]);
		if(val.ContainsKey("Effect"))
			param.nEffect = int.Parse((string)val["Effect"]);
		if(val.ContainsKey("SpriteType"))
			param.spriteType = int.Parse((string)val["SpriteType"]);
		if(val.ContainsKey("fillDirection"))
			param.fillDirection = int.Parse((string)val["fillDirection"]);
		if(val.ContainsKey("fillAmount"))
			param.fillAmount = float.Parse((string)val["fillAmount"]);
		if(val.ContainsKey("invert"))
			param.invert = int.Parse((string)val["invert"]) == 0?false:true;
		if(val.ContainsKey("fillCenter"))
			param.fillCenter = int.Parse((string)val["fillCenter"]) == 0?false:true;
		if(val.ContainsKey("Text"))
			param.text = (string)val["Text"];
		if(val.ContainsKey("EffectColor"))
			param.effectColor = GetColor((string)val["EffectColor"]);
		if(val.ContainsKey("EffectDistance"))
			param.effectDistance = GetVec2((string)val["EffectDistance"]);
		if(val.ContainsKey("gradientTop"))
			param.gradientTop = GetColor((string)val["gradientTop"]);
		if(val.ContainsKey("gradientBottom"))
			param.gradientBottom = GetColor((string)val["gradientBottom"]);
		if(val.ContainsKey("overflowMethod"))
			param.overflowMethod = int.Parse((string)val["overflowMethod"]);
		if(val.ContainsKey("keepCrispWhenShrunk"))
			param.keepCrispWhenShrunk = int.Parse((string)val["keepCrispWhenShrunk"]);
		if(val.ContainsKey("spacingX"))
			param.spacingX = int.Parse((string)val["spacingX"]);
		if(val.ContainsKey("spacingY"))
			param.spacingY = int.Parse((string)val["spacingY"]);
		if(val.ContainsKey("applyGradient"))
			param.applyGradient = int.Parse((string)val["applyGradient"]) == 0?false:true;
		if(val.ContainsKey("fontSize"))
			param.fontSize = int.Parse((string)val["fontSize"]);
		if(val.ContainsKey("fontStyle"))
			param.fontStyle = int.Parse((string)val["fontStyle"]);
		if(val.ContainsKey("Atlas"))
			param.strAtlas = (string)val["Atlas"];
		if(val.ContainsKey("Sprite"))
			param.strSprite = (string)val["Sprite"];
		if(val.ContainsKey("leftType"))
			param.leftType = int.Parse((string)val["leftType"]);
		if(val.ContainsKey("rightType"))
			param.rightType = int.Parse((string)val["rightType"]);
		if(val.ContainsKey("centerType"))
			param.centerType = int.Parse((string)val["centerType"]);
		if(val.ContainsKey("topType"))
			param.topType = int.Parse((string)val["topType"]);
		if(val.ContainsKey("bottomType"))
			param.bottomType = int.Parse((string)val["bottomType"]);
		if(val.ContainsKey("HoverColor"))
			param.hoverColor = GetColor((string)val["HoverColor"]);
		if(val.ContainsKey("PressedColor"))
			param.pressedColor = GetColor((string)val["PressedColor"]);
		if(val.ContainsKey("DisabledColor"))
 			param.disabledColor = GetColor((string)val["DisabledColor"]);
		if(val.ContainsKey("Enable"))
			param.bEnable = int.Parse((string)val["Enable"]) == 0?false:true;
		if(val.ContainsKey("TweenTarget"))
			param.tweenTarget = (string)val["TweenTarget"];
		// Hashtable.Contains performs the same key test as ContainsKey.
		if(val.Contains("Duration"))
			param.duration = float.Parse((string)val["Duration"]);
		if(val.ContainsKey("Label"))
			param.inputLabel = (string)val["Label"];
		if(val.ContainsKey("MaxChars"))
			param.nMaxChars = int.Parse((string)val["MaxChars"]);
		if(val.ContainsKey("InputType"))
			param.nInputType = int.Parse((string)val["InputType"]);
		if(val.ContainsKey("ActiveColor"))
			param.activeColor = GetColor((string)val["ActiveColor"]);
		if(val.ContainsKey("AutoCorrect"))
			param.autoCorrect = int.Parse((string)val["AutoCorrect"]) == 0?false:true;
		// PassWord is read a second time from the same key, which sets bPassWord to the value it
		// already got above.
		if(val.ContainsKey("PassWord"))
			param.bPassWord = int.Parse((string)val["PassWord"]) == 0?false:true;
		if(val.ContainsKey("UseLabelTextAtStart"))
			param.useLabelTextAtStart = int.Parse((string)val["UseLabelTextAtStart"]) == 0?false:true;
		if(val.ContainsKey("EventReceiver"))
			param.eventReceiver = (string)val["EventReceiver"];
		if(val.ContainsKey("FunctionName"))
			param.functionName = (string)val["FunctionName"];
		if(val.ContainsKey("caretColor"))
			param.caretColor = GetColor((string)val["caretColor"]);
		if(val.ContainsKey("selectionColor"))
			param.selectionColor = GetColor((string)val["selectionColor"]);
		if(val.ContainsKey("savedAs"))
			param.savedAs = (string)val["savedAs"];
		if(val.ContainsKey("validation"))
			param.validation = int.Parse((string)val["validation"]);
		if(val.ContainsKey("selectOnTab"))
			param.selectOnTab = (string)val["selectOnTab"];
		if(val.ContainsKey("Clipping"))
			param.nClipping = int.Parse((string)val["Clipping"]);
		if(val.ContainsKey("ClipSoftness"))
			param.clipSoftness = GetVec2((string)val["ClipSoftness"]);
		if(val.ContainsKey("ClipRange"))
			param.clipRange = GetVec4((string)val["ClipRange"]);
		if(val.ContainsKey("Value"))
			param.scrollValue = float.Parse((string)val["Value"]);
		if(val.ContainsKey("Size"))
			param.barSize = float.Parse((string)val["Size"]);
		if(val.ContainsKey("Alpha"))
			param.alpha = float.Parse((string)val["Alpha"]);
		if(val.ContainsKey("Direction"))
			param.direction = int.Parse((string)val["Direction"]);
		if(val.ContainsKey("Inverted"))
			param.bInverted = int.Parse((string)val["Inverted"]) == 0?false:true;
		if(val.ContainsKey("Background"))
			param.background = (string)val["Background"];
		if(val.ContainsKey("Foreground"))
			param.foreground = (string)val["Foreground"];
		if(val.ContainsKey("BarFillDirection"))
			param.barFillDirection = int.Parse((string)val["BarFillDirection"]);
		if(val.ContainsKey("NormalSprite"))
			param.normalSprite = (string)val["NormalSprite"];
		if(val.ContainsKey("HoverSprite"))
			param.hoverSprite = (string)val["HoverSprite"];
		if(val.ContainsKey("PressedSprite"))
			param.pressedSprite = (string)val["PressedSprite"];
		if(val.ContainsKey("DisabledSprite"))
			param.disabledSprite = (string)val["DisabledSprite"];
		if(val.ContainsKey("Thumb"))
			param.thumb = (string)val["Thumb"];
		if(val.ContainsKey("FullSize"))
			param.fullSize = GetVec2((string)val["FullSize"]);
		// EventReceiver is read again from the same key and assigns the same string a second time.
		if(val.ContainsKey("EventReceiver"))
			param.eventReceiver = (string)val["EventReceiver"];
		if(val.ContainsKey("SliderValue"))
			param.sliderValue = float.Parse((string)val["SliderValue"]);
		if(val.ContainsKey("NumberOfSteps"))
			param.numberOfSteps = int.Parse((string)val["NumberOfSteps"]);
		if(val.ContainsKey("UICamera"))
			param.uiCamera = (string)val["UICamera"];
		if(val.ContainsKey("WidgetContainer"))
			param.widgetContainer = (string)val["WidgetContainer"];
		if(val.ContainsKey("PanelContainer"))
			param.panelContainer = (string)val["PanelContainer"];
		if(val.ContainsKey("HalfPixelOffset"))
			param.halfPixelOffset = int.Parse((string)val["HalfPixelOffset"]) == 0?false:true;
		if(val.ContainsKey("Side"))
			param.side = int.Parse((string)val["Side"]);
		if(val.ContainsKey("RelativeOffset"))
			param.relativeOffset = GetVec2((string)val["RelativeOffset"]);
		if(val.ContainsKey("pixelOffset"))
			param.pixelOffset = GetVec2((string)val["pixelOffset"]);
		if(val.ContainsKey("runOnlyOnce"))
			param.runOnlyOnce = int.Parse((string)val["runOnlyOnce"]) == 0?false:true;
		if(val.ContainsKey("createCollider"))
			param.createCollider = int.Parse((string)val["createCollider"]) == 0?false:true;
		if(val.ContainsKey("playAutomatically"))
			param.playAutomatically = int.Parse((string)val["playAutomatically"]) == 0?false:true;
		if(val.ContainsKey("clipId"))
			param.clipId = int.Parse((string)val["clipId"]);
		if(val.ContainsKey("anim"))
			param.anim = (string)val["anim"];
		if(val.ContainsKey("spriteId"))
			param.spriteId = int.Parse((string)val["spriteId"]);		
		// "color" writes the same field as "ColorTint" and comes later, so when both keys are
		// present, "color" decides the tint.
		if(val.ContainsKey("color"))
			param.color = GetColor((string)val["color"]);
		// spritescale is stored separately from the Scale attribute, which fills param.scale.
		if(val.ContainsKey("spritescale"))
			param.spritescale = GetVec3((string)val["spritescale"]);
		if(val.ContainsKey("Collection"))
			param.collection = (string)val["Collection"];
		return param;
	}
	
	/// <summary>
	/// Counterpart of GetParam for "Script" nodes: it returns null for any other name, including a
	/// missing name, and otherwise fills a CtrlScriptParam. The same absent-key, cast and parse
	/// rules apply, with numbers read in the current culture.
	/// </summary>
	public static CtrlScriptParam GetScriptParam(Hashtable val)
	{
		CtrlScriptParam param = new CtrlScriptParam();
		
		param.strName = val[XMLHandler.NODE_NAME] as string;
		if(param.strName != "Script") return null;
		
		if(val.ContainsKey("Type"))
		{
			string strScriptType = (string)val["Type"];
			param.strType =  NGUIXmlDefine.TranslateType(strScriptType);
		}
		if(val.ContainsKey("Enable"))
			param.bEnable = int.Parse((string)val["Enable"]) == 0?false:true;
		if(val.ContainsKey("Duration"))
			param.fDuration = float.Parse((string)val["Duration"]);
		if(val.ContainsKey("FromColor"))
			param.fromColor = GetColor((string)val["FromColor"]);
		if(val.ContainsKey("ToColor"))
			param.toColor = GetColor((string)val["ToColor"]);
		if(val.ContainsKey("Method"))
			param.method = int.Parse((string)val["Method"]);
		if(val.ContainsKey("Style"))
			param.style = int.Parse((string)val["Style"]);
		if(val.ContainsKey("IgnoreTimeScale"))
			param.ignoreTimeScale = int.Parse((string)val["IgnoreTimeScale"]) == 0?false:true;
		// Delay is parsed as an integer, so "2" works while "0.5" throws FormatException.
		if(val.ContainsKey("Delay"))
			param.delay = int.Parse((string)val["Delay"]);
		if(val.ContainsKey("SteeperCurves"))
			param.steeperCurves = int.Parse((string)val["SteeperCurves"]) == 0?false:true;
		if(val.ContainsKey("TweenGroup"))
			param.tweenGroup = int.Parse((string)val["TweenGroup"]);
		if(val.ContainsKey("EventReceiver"))
			param.eventReceiver = (string)val["EventReceiver"];
		if(val.ContainsKey("CallWhenFinished"))
			param.callWhenFinished = (string)val["CallWhenFinished"];
		if(val.ContainsKey("From"))
			param.from = GetVec3((string)val["From"]);
		if(val.ContainsKey("To"))
			param.to = GetVec3((string)val["To"]);
		if(val.ContainsKey("fFrom"))
			param.fFrom = float.Parse((string)val["fFrom"]);
		if(val.ContainsKey("fTo"))
			param.fTo = float.Parse((string)val["fTo"]);
		if(val.ContainsKey("updateTable"))
			param.bUpdateTable = int.Parse((string)val["updateTable"]) == 0?false:true;
		if(val.ContainsKey("PlayDirection"))
			param.playDirection = int.Parse((string)val["PlayDirection"]);
		if(val.ContainsKey("DisableWhenFinished"))
			param.disableWhenFinished = int.Parse((string)val["DisableWhenFinished"]);
		if(val.ContainsKey("ResetOnPlay"))
			param.resetOnPlay = int.Parse((string)val["ResetOnPlay"]) == 0?false:true;
		if(val.ContainsKey("IfDisabledOnPlay"))
			param.ifDisabledOnPlay = int.Parse((string)val["IfDisabledOnPlay"]);
		if(val.ContainsKey("Volume"))
			param.fVolume = float.Parse((string)val["Volume"]);
		if(val.ContainsKey("Pitch"))
			param.fPitch = float.Parse((string)val["Pitch"]);
		if(val.ContainsKey("Audio"))
			param.strAudio = (string)val["Audio"];
		if(val.ContainsKey("Trigger"))
			param.trigger = int.Parse((string)val["Trigger"]);
		if(val.ContainsKey("Hover"))
			param.hover = GetVec3((string)val["Hover"]);
		if(val.ContainsKey("Pressed"))
			param.pressed = GetVec3((string)val["Pressed"]);
		if(val.ContainsKey("TweenTarget"))
			param.tweenTarget = (string)val["TweenTarget"];
		if(val.ContainsKey("HoverColor"))
			param.hoverColor = GetColor((string)val["HoverColor"]);
		if(val.ContainsKey("PressedColor"))
			param.pressedColor = GetColor((string)val["PressedColor"]);
		if(val.ContainsKey("Restrict"))
			param.bRestrict = int.Parse((string)val["Restrict"]) == 0?false:true;
		if(val.ContainsKey("DisableDragIfFits"))
			param.bDisableDragIfFits = int.Parse((string)val["DisableDragIfFits"]) == 0?false:true;
		if(val.ContainsKey("DragEffect"))
			param.nDragEffect = int.Parse((string)val["DragEffect"]);
		if(val.ContainsKey("Scale"))
			param.Scale = GetVec3((string)val["Scale"]);
		if(val.ContainsKey("SmoothDragStart"))
			param.bSmoothDragStart = int.Parse((string)val["SmoothDragStart"]) == 0?false:true;
		if(val.ContainsKey("MomentumAmount"))
			param.nMomentumAmount = int.Parse((string)val["MomentumAmount"]);
		if(val.ContainsKey("RelativePositionOnReset"))
			param.relativePositionOnReset = GetVec2((string)val["RelativePositionOnReset"]);
		if(val.ContainsKey("HScrollBar"))
			param.strHScrollBar = (string)val["HScrollBar"];
		if(val.ContainsKey("VScrollBar"))
			param.strVScrollBar = (string)val["VScrollBar"];
		if(val.ContainsKey("ShowScroolBar"))
			param.nShowScroolBar = int.Parse((string)val["ShowScroolBar"]);
		if(val.ContainsKey("scrollWheelFactor"))
			param.scrollWheelFactor = float.Parse((string)val["scrollWheelFactor"]);
		if(val.ContainsKey("movement"))
			param.movement = int.Parse((string)val["movement"]);
		if(val.ContainsKey("DraggablePanel"))
			param.strDraggablePanel = (string)val["DraggablePanel"];
		if(val.ContainsKey("Arrangement"))
			param.nArrangement = int.Parse((string)val["Arrangement"]);
		if(val.ContainsKey("MaxPerLine"))
			param.nMaxPerLine = int.Parse((string)val["MaxPerLine"]);
		if(val.ContainsKey("CellWidth"))
			param.nCellWidth = int.Parse((string)val["CellWidth"]);
		if(val.ContainsKey("CellHeight"))
			param.nCellHeight = int.Parse((string)val["CellHeight"]);
		if(val.ContainsKey("Sorted"))
			param.bSorted = int.Parse((string)val["Sorted"]) == 0?false:true;
		if(val.ContainsKey("HideInactive"))
			param.bHideInactive = int.Parse((string)val["HideInactive"]) == 0?false:true;
		if(val.ContainsKey("keepWithinPanel"))
			param.keepWithinPanel = int.Parse((string)val["keepWithinPanel"]) == 0?false:true;
		if(val.ContainsKey("animateSmoothly"))
			param.animateSmoothly = int.Parse((string)val["animateSmoothly"]) == 0?false:true;
		if(val.ContainsKey("columns"))
			param.columns = int.Parse((string)val["columns"]);
		if(val.ContainsKey("direction"))
			param.direction = int.Parse((string)val["direction"]);
		if(val.ContainsKey("group"))
			param.group = int.Parse((string)val["group"]);
		if(val.ContainsKey("RadioButtonRoot"))
			param.radioButtonRoot = (string)val["RadioButtonRoot"];
		if(val.ContainsKey("EventReceiver"))
			param.eventReceiver = (string)val["EventReceiver"];
		if(val.ContainsKey("CheckSprite"))
			param.checkSprite = (string)val["CheckSprite"];
		if(val.ContainsKey("StartsChecked"))
			param.startsChecked = int.Parse((string)val["StartsChecked"]) == 0?false:true;
		if(val.ContainsKey("instantTween"))
			param.instantTween = int.Parse((string)val["instantTween"]) == 0?false:true;
		if(val.ContainsKey("OptionCanBeNone"))
			param.optionCanBeNone = int.Parse((string)val["OptionCanBeNone"]) == 0?false:true;
		if(val.ContainsKey("FunctionName"))
			param.functionName = (string)val["FunctionName"];
		if(val.ContainsKey("Atlas"))
			param.atlas = (string)val["Atlas"];
		if(val.ContainsKey("Font"))
			param.font = (string)val["Font"];
		if(val.ContainsKey("TextLabel"))
			param.textLabel = (string)val["TextLabel"];
		if(val.ContainsKey("BackgroundSprite"))
			param.backgroundSprite =(string)val["BackgroundSprite"];
		if(val.ContainsKey("HighlightSprite"))
			param.highlightSprite = (string)val["HighlightSprite"];
		if(val.ContainsKey("Position"))
			param.position = int.Parse((string)val["Position"]);
		// The list is split on commas without trimming: "A, B" yields "A" and " B", an empty value
		// yields one empty item, and an item cannot itself contain a comma.
		if(val.ContainsKey("Items"))
			param.strItems = ((string)val["Items"]).Split(',');
		if(val.ContainsKey("Padding"))
			param.padding = GetVec2((string)val["Padding"]);
		if(val.ContainsKey("fontSize"))
			param.fontSize = int.Parse((string)val["fontSize"]); 
		if(val.ContainsKey("TextColor"))
			param.textColor = GetColor((string)val["TextColor"]);
		if(val.ContainsKey("BackgroundColor"))
			param.backgroundColor = GetColor((string)val["BackgroundColor"]);
		if(val.ContainsKey("HighlightColor"))
			param.highlightColor = GetColor((string)val["HighlightColor"]);
		if(val.ContainsKey("IsAnimated"))
			param.isAnimated = int.Parse((string)val["IsAnimated"]) == 0?false:true;
		if(val.ContainsKey("IsLocalized"))
			param.isLocalized = int.Parse((string)val["IsLocalized"]) == 0?false:true;
		if(val.ContainsKey("EventReceiver"))
			param.eventReceiver = (string)val["EventReceiver"];
		if(val.ContainsKey("relativeSize"))
			param.relativeSize = GetVec2((string)val["relativeSize"]);
		if(val.ContainsKey("initialSize"))
			param.initialSize = GetVec2((string)val["initialSize"]);
		if(val.ContainsKey("borderPadding"))
			param.borderPadding = GetVec2((string)val["borderPadding"]);
		if(val.ContainsKey("runOnlyOnce"))
			param.runOnlyOnce =  int.Parse((string)val["runOnlyOnce"]) == 0?false:true;
		if(val.ContainsKey("Target"))
			param.target = (string)val["Target"];
		if(val.ContainsKey("TargetUseMsgmethod"))
			param.targetUseMsgmethod =  int.Parse((string)val["TargetUseMsgmethod"]) == 0?false:true;
		if(val.ContainsKey("UseMethodInFirst"))
			param.useMethodInFirst =  int.Parse((string)val["UseMethodInFirst"]) == 0?false:true;
		if(val.ContainsKey("IncludeChildren"))
			param.includeChildren =  int.Parse((string)val["IncludeChildren"]) == 0?false:true;
		// Trigger was already read from this key above; reading it again assigns the same number.
		if(val.ContainsKey("Trigger"))
			param.trigger = int.Parse((string)val["Trigger"]);
		if(val.ContainsKey("FunctionLua"))
			param.functionLua = (string)val["FunctionLua"];
		if(val.ContainsKey("FunctionCSharp"))
			param.functionCsharp = (string)val["FunctionCSharp"];
		if(val.ContainsKey("rcOnEnable"))
			param.recenterOnEnable= int.Parse((string)val["rcOnEnable"]) == 0?false:true;
		if(val.ContainsKey("bCameraLookAt"))
			param.bCameraLookAt =  int.Parse((string)val["bCameraLookAt"]) == 0?false:true;
		if(val.ContainsKey("bFixedObjectUp"))
			param.bFixedObjectUp =  int.Parse((string)val["bFixedObjectUp"]) == 0?false:true;
		if(val.ContainsKey("bFixedStand"))
			param.bFixedStand =  int.Parse((string)val["bFixedStand"]) == 0?false:true;
		if(val.ContainsKey("FrontAxis"))
			param.FrontAxis= int.Parse((string)val["FrontAxis"]);
		if(val.ContainsKey("RatationMode"))
			param.RatationMode= int.Parse((string)val["RatationMode"]);
		return param;
	}
	
	/// <summary>
	/// Only spaces and parentheses at the two ends are removed, so "(1.5, 2)" becomes "1.5, 2" and
	/// splits into "1.5" and " 2"; float.Parse accepts the leading space. Fewer than two parts, as
	/// in "" or "3", gives (0,0), and parts beyond the second are ignored, so "1,2,3" gives (1,2).
	/// </summary>
	public static Vector2 GetVec2(string str)
	{
		str = str.Trim(new char[]{' ','(',')'});
		string [] val = str.Split(',');
		if(val.Length < 2) return Vector2.zero;
		return new Vector2(float.Parse(val[0]),float.Parse(val[1]));
	}
	
	/// <summary>
	/// Same trimming and splitting as GetVec2: "1,2" has too few parts and gives (0,0,0), while
	/// "1,2,3,4" gives (1,2,3) with the fourth part ignored.
	/// </summary>
	public static Vector3 GetVec3(string str)
	{
		str = str.Trim(new char[]{' ','(',')'});
		string [] val = str.Split(',');
		if(val.Length < 3) return Vector3.zero;
		return new Vector3(float.Parse(val[0]),float.Parse(val[1]),float.Parse(val[2]));
	}
	
	/// <summary>
	/// Needs four parts; anything shorter gives the zero vector, which GetParam turns into an
	/// all-zero rotation.
	/// </summary>
	public static Vector4 GetVec4(string str)
	{
		str = str.Trim(new char[]{' ','(',')'});
		string [] val = str.Split(',');
		if(val.Length < 4) return Vector4.zero;
		return new Vector4(float.Parse(val[0]),float.Parse(val[1]),float.Parse(val[2]),float.Parse(val[3]));
	}
	
	/// <summary>
	/// Accepts text with or without the "RGBA" prefix, so "RGBA(1,0,0,1)" and "1,0,0,1" both give
	/// opaque red. Channels are parsed with the invariant culture, so "0.5" reads the same in every
	/// locale.
	/// </summary>
	public static Color GetColor(string str)
	{
		string _strInner;
		// Because the last occurrence is used, any text before the final "RGBA" is dropped along
		// with the prefix.
		int _nheadColorHeadIndex=str.LastIndexOf(headColor);
		if(_nheadColorHeadIndex!=-1)
		{
			// When the prefix is present, the text up to its end is removed, so "RGBA(1,0,0,1)"
			// becomes "(1,0,0,1)" before the trim.
			_strInner=str.Substring(_nheadColorHeadIndex+headColor.Length);
		}
		else
		{
			_strInner=str;
		}
		
		_strInner = _strInner.Trim(new char[]{' ','(',')'}); 
		string [] _val = _strInner.Split(',');
		// Alpha is required: "1,0,0" has only three parts and gives white, not red. Parts beyond
		// the fourth are ignored.
		if(_val.Length < 4) return  Color.white;
		return new Color(float.Parse(_val[0], CultureInfo.InvariantCulture),float.Parse(_val[1], CultureInfo.InvariantCulture),float.Parse(_val[2], CultureInfo.InvariantCulture),float.Parse(_val[3], CultureInfo.InvariantCulture));
	}
	
	public static string TransformColor(Color color)
	{
		// The "f" format uses two decimals with a decimal point in any culture, so 0.5 is written
		// as "0.50". The output has no prefix and no parentheses, and GetColor reads it back
		// unchanged. Channels that differ by less than 0.005 can round to the same text.
		return string.Format(CultureInfo.InvariantCulture, "{0:f},{1:f},{2:f},{3:f}",color.r,color.g,color.b,color.a);
	}
	
	/// <summary>
	/// Writes one decimal per component in the current culture with no parentheses, so (1.26, -3)
	/// becomes "1.3,-3.0", and reading that back with GetVec2 yields (1.3, -3).
	/// </summary>
	public static string TransformVector2(Vector2 vec)
	{
		return string.Format("{0:f1},{1:f1}",vec.x,vec.y);
	}
	
	/// <summary>
	/// Same one-decimal, current-culture form as TransformVector2: (0, 2.55, -1) becomes
	/// "0.0,2.6,-1.0" (rounded to one decimal).
	/// </summary>
	public static string TransformVector3(Vector3 vec)
	{
		return string.Format("{0:f1},{1:f1},{2:f1}",vec.x,vec.y,vec.z);
	}
	
	/// <summary>
	/// The caller's format receives x, y and z as arguments 0 to 2: "{0:f3},{1:f3},{2:f3}" keeps
	/// three decimals, and a format that refers to {3} throws FormatException.
	/// </summary>
	public static string TransformVector3(Vector3 vec, string format)
	{
		return string.Format(format,vec.x,vec.y,vec.z);
	}	

	/// <summary>
	/// Writes four components with one decimal each, the comma form that GetVec4 splits: (0, 0, 0,
	/// 1) becomes "0.0,0.0,0.0,1.0".
	/// </summary>
	public static string TransformVector4(Vector4 vec)
	{
		return string.Format("{0:f1},{1:f1},{2:f1},{3:f1}",vec.x,vec.y,vec.z,vec.w);
	}
}
