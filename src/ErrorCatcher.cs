/*
 * An IronPython error listener that keeps only the last reported error's message, code, severity
 * and span. HasMessage tells whether a non-empty message arrived.
 */
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

public class ErrorCatcher : ErrorListener
{
	public string message;
	public int errorCode;
	public Severity sev;
	public SourceSpan span;
	
	public override void ErrorReported(ScriptSource source, string message, SourceSpan span, int errorCode, Severity severity)
	{
		this.message = message;
		this.errorCode = errorCode;
		this.sev = severity;
		this.span = span;
	}

    public bool HasMessage()
    {
		return !string.IsNullOrEmpty(message);
    }
}
