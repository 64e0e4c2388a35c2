/*
 * Authentication services backed by int, with explicit non-contiguous values 0, 3, 5 and 7.
 */
namespace Pirates.Types
{
	public enum AuthServiceType : int
	{
		None 		= 0x00,
		Facebook 	= 0x03,
		GooglePlay 	= 0x05,
		GameCenter 	= 0x07
	}
}
