/*
 * Error kinds of the back-end API, one enum value for each.
 */
namespace Torvotor.Api
{
	public enum Errors
	{
		NOT_READY,
		TIME_OUT,
		XML_PARSE,
		UNKNOWN
	}
}
