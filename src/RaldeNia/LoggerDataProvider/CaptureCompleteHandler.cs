/*
 * Callback type taking an Exception and an invokeAgain flag.
 */
using System;

namespace RaldeNia.LoggerDataProvider
{
	public delegate void CaptureCompleteHandler(Exception ex,bool invokeAgain);
}
