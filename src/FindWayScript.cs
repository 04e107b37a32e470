/*
 * Finds a shortest four-neighbour path across the 9 by 9 board with a wave expansion. Cells where
 * massPoleZnach is above zero are walls. Numbers spread out from the target until they reach the
 * start, and then the path is read back from the start by following values that fall by one. Start
 * must run before Find, because Find uses map.
 */
using System.Collections.Generic;
using UnityEngine;

public class FindWayScript : MonoBehaviour
{
    public GameManager gameManager;
    private int[,] map;

    void Start()
    {
        map = new int[9,9];
    }

    public bool Find(int startI,int startJ,int targetI,int targetJ, ref List<GameObject> listWayCell)
    {
        int step = 1;
        //заполнять map тем же размером что и массив ячеек
        for (int i = 0; i < map.GetLength(0); i++)
        {
            for (int j = 0; j < map.GetLength(1); j++)
            {
                if (gameManager.massPoleZnach[i, j] > 0)
                {
                    map[i, j] = -1;
                }
                else
                {                    
                    map[i, j] = 0;
                }
            }
        }
        // The start cell is cleared after the target is set because the start holds its own ball.
        // If start equals target, the target is also reset to 0, so no wave grows and Find returns
        // false.
        map[targetI,targetJ] = step;
        map[startI,startJ] = 0;

        while (true)
        {
            //обход
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int j = 0; j < map.GetLength(1); j++)
                {
                    // Only cells labelled in the previous pass are expanded, so each label is one
                    // more than the cell's distance from the target.
                    if(map[i,j] == step)
                    {
                        if(j+1 < map.GetLength(1) && map[i,j+1] == 0)
                        {
                            map[i, j + 1] = step + 1;
                        }
                        if (i + 1 < map.GetLength(0) && map[i+1, j ] == 0)
                        {
                            map[i +1, j] = step + 1;
                        }
                        if (j - 1 >= 0 && map[i, j - 1] == 0)
                        {
                            map[i, j - 1] = step + 1;
                        }
                        if (i - 1 >= 0 && map[i - 1, j] == 0)
                        {
                            map[i - 1, j] = step + 1;
                        }
                    }
                }
            }
            step++;
            // When no path exists, every later pass labels nothing, and this limit ends the search
            // after 81 passes.
            if (step > map.GetLength(1) * map.GetLength(0))
            {               
                return false;
            }
            //восстановление пути
            if(map[startI,startJ] != 0)
            {
                for (; step > 1; step--)
                {
                    // Neighbours are tried right, down, left, up. The list gets the target last
                    // and never gets the start, and it is appended to rather than cleared.
                    if(startJ+1 < map.GetLength(1) && map[startI,startJ+1] == step - 1)
                    {
                        listWayCell.Add(gameManager.massPole[startI,startJ+1]);
                        startJ += 1;                        
                    }
                    if(startI + 1 < map.GetLength(0) && map[startI+1,startJ] == step - 1)
                    {
                        listWayCell.Add(gameManager.massPole[startI+1,startJ]);
                        startI += 1;
                    }
                    if (startJ - 1 >= 0 && map[startI, startJ - 1] == step - 1)
                    {
                        listWayCell.Add(gameManager.massPole[startI, startJ - 1]);
                        startJ -= 1;
                    }
                    if (startI - 1 >= 0 && map[startI - 1, startJ] == step - 1)
                    {
                        listWayCell.Add(gameManager.massPole[startI - 1, startJ]);
                        startI -= 1;
                    }
                }
                return true;
            }
        }
    }
}
