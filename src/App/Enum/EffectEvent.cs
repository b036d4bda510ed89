/*
 * Six events from 0 to 5, with Cast_Start and Cast_End as 4 and 5.
 */
namespace App.Enum
{
	public enum EffectEvent
	{
		Cast = 0,
		Projectile,
		Action,
		Etc,
		Cast_Start,
		Cast_End,
	}
}
