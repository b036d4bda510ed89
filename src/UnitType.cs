// ArmsShop.TypeOption of a character's sale: BASE sold from the start, SECRET hidden until its reborn and stage conditions are met.
public enum UnitType
{
	BASE = 0,
	SECRET = 1,
}
