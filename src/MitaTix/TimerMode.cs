/*
 * Lists the timer modes, from disabled through simple to synchronized averaging or summing.
 */
namespace MitaTix
{

	public enum TimerMode
	{
		Disabled,
		Simple,
		SynchronizedAverage,
		SynchronizedSum
	}

}
