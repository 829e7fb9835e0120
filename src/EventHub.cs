/*
 * Exposes two global actions for the video tutorial opening and closing; the empty delegates let
 * callers invoke them without a null check.
 */
using System;

public static class EventHub
{
	public static Action OnVideoTutorialOpened = delegate { };
	public static Action OnVideoTutorialClosed = delegate { };
}
