/*
 * Push environments numbered from one, so zero matches none.
 */
namespace QUAVOVEL.Services
{
	public enum GMPushEnvironment
	{		
		Public = 1,
        Enterprise = 2,
		Development = 3
	}
}
