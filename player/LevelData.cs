using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level data that the engine's scene files would hold: 80 levels made by one plain rule.
/// Levels 1-20 teach +, 21-40 -, 41-60 x and 61-80 ÷; every fourth level runs on time; levels
/// ending in 7 ask for drops, levels 51 on ending in 1 or 5 for blocks, and some levels hold
/// special cells (2 empty cube, 3 and 4 direction cubes, 9 indestructible cube). Boards are 5 x 5 up
/// to level 40, then 7 x 7: only odd sides put the top row under CubesManager's top sensors.
/// </summary>
public static class LevelData
{
    public const int Count = 80;
    static readonly string[] signs = { "+", "-", "x", "÷" };

    public static Level[] Levels(GameObject[] numberCubes, GameObject[] signCubes)
    {
        Level[] levels = new Level[Count];
        for (int n = 1; n <= Count; n++)
        {
            int op = (n - 1) / 20;
            int a = 2 + (n - 1) % 20 * 8 / 19;
            int dimension = n <= 40 ? 5 : 7;
            Level l = new Level();
            l.level = n;
            l.time = n % 4 == 0 ? 60 : 0;
            l.moves = n % 4 == 0 ? 99 : 12 + n / 10;
            l.starsValue = l.time > 0 ? new[] { 10, 25, 40 } : new[] { l.moves / 4, l.moves / 2, l.moves * 3 / 4 };
            // For - and ÷ the first number is the largest first operand and the third the table.
            l.newAccount = op % 2 == 0 ? a + " " + signs[op] + " " + (a - 1) : "9 " + signs[op] + " " + a;
            l.isNewAccount = n % 5 == 1;
            int bottom = (dimension - 1) * dimension;
            if (n % 10 == 7)
            {
                l.objectsToDrop = 2;
                l.cubesBetweenDrop = 3;
                l.cubesEditor[dimension / 2] = 8;
            }
            else if (n >= 51 && (n % 10 == 1 || n % 10 == 5))
            {
                l.useObjectsDestroy = true;
                l.cubesEditor[bottom + 1] = 5;
                l.cubesEditor[bottom + 2] = 6;
                l.cubesEditor[bottom + 3] = 7;
                l.objectsToDestroy = 3;
            }
            else
            {
                l.resultTarget = n % 3 == 0 ? new[] { 5 + (n * 7 + 3) % 11, 5 + n * 7 % 11 } : new[] { 5 + n * 7 % 11 };
            }
            l.resultTarget ??= new int[0];
            l.numberObjectives = l.resultTarget.Length;
            if (n % 10 == 5 && !l.useObjectsDestroy)
                l.cubesEditor[bottom + dimension / 2] = 2;
            if (n % 10 == 3 && n > 20)
                l.cubesEditor[dimension / 2 * dimension + dimension / 2] = 9;
            if (n % 10 == 9)
            {
                l.cubesEditor[bottom + 1] = 3;
                l.cubesEditor[bottom + dimension - 2] = 4;
            }
            l.cubesMan = new CubesManagerData
            {
                dimension = dimension,
                probalityNumbers = 6,
                blockNumbers = numberCubes,
                blockSigns = signCubes,
                limitCubesAccount = n <= 10 ? 3 : 5,
                listNumber = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9 },
                listSign = op == 0 ? new List<int> { 0 } : new List<int> { 0, op },
                listProbabilities = new List<int> { 12, 12, 12, 11, 11, 11, 11, 10, 10 }
            };
            levels[n - 1] = l;
        }
        return levels;
    }
}
