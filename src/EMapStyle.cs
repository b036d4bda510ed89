// map block styles, in the order of Map01..03, Dungeon01..03 (LoadTest)
public enum EMapStyle
{
	EDungeon = 0,
	EForest,
	EBeach,
	EDungeon_0,
	EDungeon_1,
	EDungeon_2,
}
