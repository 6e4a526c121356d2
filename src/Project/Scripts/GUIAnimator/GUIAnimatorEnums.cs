/*
 * Options for GUI animation: screen alignment anchors, easing curve names, whether a move applies
 * to the object, its children or both, and the start and end positions for moving in and out. The
 * move-in and move-out lists mirror each other member for member, pairing From_ and To_ values in
 * the same order.
 */
using UnityEngine;

public enum eAlignment
{
	Current,
	TopLeft,
	TopCenter,
	TopRight,
	LeftCenter,
	Center,
	RightCenter,
	BottomLeft,
	BottomCenter,
	BottomRight,
}

public enum eEaseType
{
	InQuad,
	OutQuad,
	InOutQuad,
	InCubic,
	OutCubic,
	InOutCubic,
	InQuart,
	OutQuart,
	InOutQuart,
	InQuint,
	OutQuint,
	InOutQuint,
	InSine,
	OutSine,
	InOutSine,
	InExpo,
	OutExpo,
	InOutExpo,
	InCirc,
	OutCirc,
	InOutCirc,
	linear,
	spring,
	InBounce,
	OutBounce,
	InOutBounce,
	InBack,
	OutBack,
	InOutBack,
	InElastic,
	OutElastic,
	InOutElastic,
}

public enum eGUIMove
{
	Self,
	Children,
	SelfAndChildren,
}

public enum ePosMoveIn
{
	From_ParentPosition,
	From_SpecificPosition,
	From_UpperScreenEdge,
	From_LeftScreenEdge,
	From_RightScreenEdge,
	From_BottomScreenEdge,
	From_UpperLeft,
	From_UpperCenter,
	From_UpperRight,
	From_LeftCenter,
	From_Center,
	From_RightCenter,
	From_BottomLeft,
	From_BottomCenter,
	From_BottomRight,
	From_CurrentPos,
}

public enum ePosMoveOut
{
	To_ParentPosition,
	To_SpecificPosition,
	To_UpperScreenEdge,
	To_LeftScreenEdge,
	To_RightScreenEdge,
	To_BottomScreenEdge,
	To_UpperLeft,
	To_UpperCenter,
	To_UpperRight,
	To_LeftCenter,
	To_Center,
	To_RightCenter,
	To_BottomLeft,
	To_BottomCenter,
	To_BottomRight,
	To_CurrentPos,
}
