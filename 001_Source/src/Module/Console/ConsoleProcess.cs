/*
 * Names console control signals; the explicit 5 skips 3 and 4, so shutdown is 6.
 */
namespace R.ConsoleProcess
{
	public enum CtrlTypes
	{
		ctrlCevent,
		ctrlBreakEvent,
		ctrlCloseEvent,
		ctrlLogOffEvent = 5,
		ctrlShutDownEvent
	}
}
