/*
 * Lists the three states a request can be in: waiting, reading, done.
 */
namespace HTTP
{
	public enum RequestState
	{
		Waiting,
		Reading,
		Done
	}
}
