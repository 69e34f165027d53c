/*
 * Three-seat game logic: GetPlayerChair looks up a display position in a fixed map by the local
 * player's chair and a table chair, e.g. chairs 1 and 2 give 2.
 */
using UnityEngine;

public class GameLogicSDR : GameLogic, IGameLogic
{
    public const int ChairCount = 3; //3人
	public GameLogicSDR() { }
    private static readonly int[,] _chairMap =
       {
        {0,2,1},
        {1,0,2},
        {2,1,0},
    };
	public int[,] GetChairMap()
	{
		return _chairMap;
	}

	public int GetPlayerChair(int meChair, int chair)
	{
		return _chairMap[meChair,chair];
	}

	public int GetTableChairCount()
	{
		return ChairCount;
	}
}
