/*
 * Runs a 9x9 lines game in which balls of seven prefab kinds sit in cells. A ball moves along a
 * path from findWayScript, and any horizontal, vertical or diagonal run of five or more equal
 * values is cleared and scored. Board state lives in massPoleZnach (placed balls) and
 * massPolePredZnach (preview balls for the next turn); listFreeCell tracks cells with no placed
 * ball. BallMove, Raschet and NextStep carry a turn, and a full board that no clear can relieve
 * ends the game. Progress is written to a binary file on pause or quit and restored in Start.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameManager : MonoBehaviour
{
    public GameObject panelBottom, panelGameOver;
    public Button buttonMute, buttonMute2; 
    public Text textScore, textTopScore;
    public AudioClip[] audioClips;
    /// <summary>
    /// Must hold 81 cells in row-major order: index i becomes board position x = i / 9, y = i % 9.
    /// Each cell's two-character tag is parsed back into those same x and y digits everywhere else.
    /// </summary>
    public GameObject[] massCell; //Массив клетки
    public GameObject[] massPref; //Массив префабов 
    public GameObject[] massPrefPred; //массив префаб следующего шага
    /// <summary>
    /// Preview balls do not take a cell out of this list; only placed balls do.
    /// </summary>
    public List<GameObject> listFreeCell;

    public FindWayScript findWayScript; //Ссылка на скрипт поиска пути
    public bool move;  //Разрешение выделения шаров и перемещения
    public GameObject objSelect = null; //Ссылка на объект который можно двигать.
    public GameObject objTarget = null; //Ссылка на объект выбранный для перемещения
    /// <summary>
    /// Value 0 marks an empty cell. Values 1 to 7 are a massPref index plus one.
    /// </summary>
    public GameObject[,] massPole; //Ссылка на массив игрового поля
    public int[,] massPoleZnach; //Ссылка на массив с цветовыми значениями игрового поля

    TimeSpan timer;
    TimeSpan sec;
    int score; //Счетчик очков
    int topScore; //Рекорд очков
    bool destroyObj = false; //Если уничтожен объект то снова нельзя уничтожить пока не выполнится очередные изменения текущей игровой сетки.
    bool gameOver = false;
    /// <summary>
    /// Uses the same 0 or index-plus-one encoding, but indexes massPrefPred.
    /// </summary>
    int[,] massPolePredZnach; //Предварительные шары след. Шара

    List<GameObject> tmpHorObj; //Список для хранения позиции по горизонтали
    List<GameObject> tmpVertObj; //Список для хранения позиции по верт
    List<GameObject> tmpDiagDownRightObj; //Список для хранения диагонали вниз вправо
    List<GameObject> tmpDiagUpRightObj; //Список для хранения диагонали вверх вправо
    /// <summary>
    /// Gathers matched cells from all four scans. The same cell can appear several times until
    /// DestroiLine removes duplicates.
    /// </summary>
    List<GameObject> finalList;
    /// <summary>
    /// Filled by findWayScript.Find with the path the moving ball follows.
    /// </summary>
    List<GameObject> listWayCell; //Список перемещения шаров

    /// <summary>
    /// Holds the ball whose Animator currently has isTouch set. AnimPlay compares it with objSelect
    /// to decide which animation to switch.
    /// </summary>
    private GameObject objSelectTmp = null; //Ссылка на временной Ссылка на объект который можно двигать.
    private ParticleSystem ps; //Префаб для партикл системы

    void Start()
    {
        massPole = new GameObject[9, 9];
        massPoleZnach = new int[9, 9];
        massPolePredZnach = new int[9, 9];
        // Starts with every cell free. The new-game path and the restore path then remove the
        // cells that get balls.
        listFreeCell = new List<GameObject>(massCell);
        tmpHorObj = new List<GameObject>();
        tmpVertObj = new List<GameObject>();
        tmpDiagDownRightObj = new List<GameObject>();
        tmpDiagUpRightObj = new List<GameObject>();
        finalList = new List<GameObject>();
        listWayCell = new List<GameObject>();

        destroyObj = false;
        move = true;
        objSelect = null;
        objTarget = null;
        objSelectTmp = null;
        gameOver = false; 

        // Mute both applies the saved setting and writes it back. Only one of the two mute buttons
        // is visible at a time.
        if (PlayerPrefs.GetInt("Mute") == 1)
        {
            Mute(true);
            buttonMute.gameObject.SetActive(false);
            buttonMute2.gameObject.SetActive(true);
        }
        else
        {
            Mute(false);
            buttonMute.gameObject.SetActive(true);
            buttonMute2.gameObject.SetActive(false);
        }

        // The save file decides between a fresh board and a restore. NewGame and the game-over
        // branches delete it so the next start is fresh.
        if (!File.Exists(Application.persistentDataPath + "/saveLines.chg"))
        {
            Inicialis();
            // Placed balls are created before previews, so previews can only land on cells that
            // are still free.
            InstSetBall(3);
            InstPredBall();
        }
        else
        {
            LoadData();
        }

        StartTimer();
    }


    private void Inicialis()
    {
        score = 0;
        textScore.text = score.ToString();

        topScore = PlayerPrefs.GetInt("TopScore", 0);
        textTopScore.text = topScore.ToString();

        // Walks massCell in order. For example, massCell[10] becomes massPole[1, 1].
        int i = 0;
        
        //Инициализируем игровое поле и символизацию по массиву
        for (int x = 0; x < massPole.GetLength(0); x++)
        {
            for (int y = 0; y < massPole.GetLength(1); y++)
            {
                massPole[x, y] = massCell[i];
                massPoleZnach[x, y] = 0;
                massPolePredZnach[x, y] = 0;
                i++;
            }
        }
    }

    //Создание собственно шаров
    private void InstSetBall(int count)
    {
        // Working copy kept in step with listFreeCell: both lose the same index on each pass.
        List<GameObject> tmpFreeCell = new List<GameObject>(listFreeCell);
        //Защита от переполнения
        if (tmpFreeCell.Count != 0 && !destroyObj)
        {
            for (int i = 0; i < count; i++)
            {
                //Выбор клетки для шарика
                int randomCell = UnityEngine.Random.Range(0, tmpFreeCell.Count);
                // A tag such as "37" gives x 3 and y 7.
                int xTag = Convert.ToInt32(listFreeCell[randomCell].tag[0].ToString());
                int yTag = Convert.ToInt32(listFreeCell[randomCell].tag[1].ToString());

                //Выбор случайного префаба для клетке
                int randomPref = UnityEngine.Random.Range(0, 7);
                massPoleZnach[xTag, yTag] = randomPref + 1; //приваиваем значение нового шарика для массива

                Instantiate(massPref[randomPref], massPole[xTag, yTag].transform);

                listFreeCell.RemoveAt(randomCell);
                tmpFreeCell.RemoveAt(randomCell);
            }
        }
        else
        {
            // Reached when no cell is free or a clear has just happened (destroyObj). Nothing is
            // placed and NoFreeCell decides whether the game ends.
            NoFreeCell();
        }
    }

    //Создание предожения следующего шара
    private void InstPredBall()
    {

        // Only this copy loses each chosen cell, so no two previews share a cell while every
        // preview cell stays in listFreeCell.
        List<GameObject> tmpFreeCell = new List<GameObject>(listFreeCell);

        int countPredBall = 3;
        // With 2 free cells, only 2 previews are made.
        if (tmpFreeCell.Count < 3)
        {
            countPredBall = tmpFreeCell.Count;
        }

        //Защита от переполнения
        if (tmpFreeCell.Count != 0 && !destroyObj)
        {
            for (int i = 0; i < countPredBall; i++)
            {
                //Выбор клетки для шарика
                int randomCell = UnityEngine.Random.Range(0, tmpFreeCell.Count);
                int xTag = Convert.ToInt32(tmpFreeCell[randomCell].tag[0].ToString());
                int yTag = Convert.ToInt32(tmpFreeCell[randomCell].tag[1].ToString());

                //Выбор случайного префаба для клетке
                int randomPref = UnityEngine.Random.Range(0, 7);
                massPolePredZnach[xTag, yTag] = randomPref + 1; //приваиваем значение нового шарика для массива

                Instantiate(massPrefPred[randomPref], massPole[xTag, yTag].transform);

                tmpFreeCell.RemoveAt(randomCell);
            }
        }
        else
        {
            // While destroyObj is set, nothing happens here; only a truly empty free list calls
            // NoFreeCell.
            if (!destroyObj)
            {
                NoFreeCell();
            }
        }

    }



    //Проверка на возможность выбора следующей позиции
    public void BallMove()
    {
        //перемещение обычного шара
        listWayCell.Clear();

        // Tags give board coordinates for the ball's cell and the target cell.
        int xTagSelect = Convert.ToInt32(objSelect.transform.tag[0].ToString());
        int yTagSelect = Convert.ToInt32(objSelect.transform.tag[1].ToString());
        int xTagTarget = Convert.ToInt32(objTarget.transform.tag[0].ToString());
        int yTagTarget = Convert.ToInt32(objTarget.transform.tag[1].ToString());

        //Проверка на возможность дойти до выбранной клетки
        if (findWayScript.Find(xTagSelect, yTagSelect, xTagTarget, yTagTarget, ref listWayCell) && move)
        {
            // Blocks further selection and moves while the ball travels along the path.
            move = false;

            objSelect.GetComponentInChildren<BallScript>().MoveBall(ref listWayCell);

            //Проверка выбраной клетки на наличие предв. шариков
            if (massPolePredZnach[xTagTarget, yTagTarget] != 0)
            {
                massPolePredZnach[xTagTarget, yTagTarget] = 0;
                Destroy(objTarget.GetComponentInChildren<BallNextScript>().gameObject);
            }

            //Приваивание цифрового значения ячейки массива ходы
            massPoleZnach[xTagTarget, yTagTarget] = massPoleZnach[xTagSelect, yTagSelect];
            massPoleZnach[xTagSelect, yTagSelect] = 0;

            // The target becomes occupied and the origin becomes free.
            listFreeCell.Remove(objTarget);
            listFreeCell.Add(objSelect);
        }

        // Cleared whether or not the move happened. After a failed target the player must select
        // again, and AnimPlay starts from its first branch.
        objSelect = null;
        objTarget = null;
        objSelectTmp = null;
    }

    //Расчет Деструкции столкновения цветов
    public void Raschet(bool destrInNextstep)
    {
        // Every scan appends to finalList, so all four must run before DestroiLine. A ball that
        // sits in both a horizontal and a vertical line is scored once.
        ProverkaHor();
        ProverkaVert();
        ProverkaDiagonalDownRight();
        ProverkaDiagonalUpRight();
        DestroiLine(destrInNextstep);
    }

    //Следующий ход
    public void NextStep()
    {
        // Counts how many previews were turned into real balls this turn.
        int check = 0;
        // When the previous check cleared a line, destroyObj is set. The whole step then adds
        // nothing, including the preview spawn below, which checks the same flag.
        if (!destroyObj)
        {

            //Перемещение Шариков предварительного просмотра на основное поле
            for (int x = 0; x < massPolePredZnach.GetLength(0); x++)
            {
                for (int y = 0; y < massPolePredZnach.GetLength(1); y++)
                {
                    if (massPolePredZnach[x, y] != 0)
                    {
                        // Replaces the preview child with the full-size prefab of the same kind.
                        Destroy(massPole[x, y].GetComponentInChildren<BallNextScript>().gameObject);
                        Instantiate(massPref[massPolePredZnach[x, y] - 1], massPole[x, y].transform);

                        massPoleZnach[x, y] = massPolePredZnach[x, y];
                        massPolePredZnach[x, y] = 0;
                        listFreeCell.Remove(massPole[x, y]);

                        check++;
                    }
                }
            }

            // Each cell the player moved onto removed a preview. For example, if 2 of 3 previews
            // survive, check is 2 and one random ball is added. The count of missing previews does
            // not change this single ball.
            if (check != 3 && listFreeCell.Count >= 1)
            {
                InstSetBall(1);
            }
            else if (listFreeCell.Count == 0)
            {
                NoFreeCell();
            }

            // Clears lines the new balls complete. Passing true resets destroyObj afterwards, so
            // InstPredBall below can still spawn previews.
            Raschet(true);
        }

        InstPredBall();
    }

    private void NoFreeCell()
    {
        // A clear can free cells, so lines are checked once more before the board is judged full.
        Raschet(false);

        if (listFreeCell.Count == 0)
        {
            GameOver();
        }
    }

    private void GameOver()
    {
        // The interstitial is skipped when AdsManager.check is set. gameOver later makes Quit and
        // OnApplicationPause delete the save instead of writing it.
        if (!AdsManager.check)
        {
            AdsManager.InterAds();
        }
        panelBottom.SetActive(false);
        panelGameOver.SetActive(true);
        move = false;
        gameOver = true;
    }

    //Проверка по горизонтали на повтор цветов
    private void ProverkaHor()
    {

        // For each row x, a run may only start at columns 0 to 4, since a later start cannot fit
        // five cells before column 8.
        for (int x = 0; x < massPoleZnach.GetLength(0); x++)
        {
            for (int y = 0; y <= massPoleZnach.GetLength(1) - 5; y++)
            {
                //Первая чейка != 0
                if (massPoleZnach[x, y] != 0)
                {
                    //Записать это значение в массив
                    tmpHorObj.Add(massPole[x, y]);

                    // The run grows while values match the starting cell. A mismatch, including an
                    // empty cell with value 0, ends it.
                    for (int z = y + 1; z < massPoleZnach.GetLength(1); z++)
                    {
                        //Для последующих если цвет равен
                        if (massPoleZnach[x, y] == massPoleZnach[x, z])
                        {
                            //записываем все значения строго подряд до нового шара
                            tmpHorObj.Add(massPole[x, z]);

                            // A run that reaches the last column from a start of 4 or less already
                            // has at least five cells, for example columns 4 to 8.
                            if (z == massPoleZnach.GetLength(1) - 1)
                            {
                                finalList.AddRange(tmpHorObj);
                                tmpHorObj.Clear();
                                break;
                            }

                        }
                        else
                        {
                            // A run ending early is kept only with five or more cells. A run over
                            // columns 0 to 5 is found from start 0 (6 cells) and again from start
                            // 1 (5 cells); DestroiLine removes the repeats.
                            if (tmpHorObj.Count < 5)
                            {
                                tmpHorObj.Clear();
                                break;
                            }
                            else if (tmpHorObj.Count >= 5)
                            {
                                finalList.AddRange(tmpHorObj);
                                tmpHorObj.Clear();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    //Проверка по вертикали на повтор цветов
    private void ProverkaVert()
    {

        // Same scan as ProverkaHor with rows and columns swapped: each column y, start rows 0 to
        // 4.
        for (int y = 0; y < massPoleZnach.GetLength(1); y++)
        {
            for (int x = 0; x <= massPoleZnach.GetLength(1) - 5; x++)
            {
                //Первая чейка != 0
                if (massPoleZnach[x, y] != 0)
                {
                    //Записать это значение в массив
                    tmpVertObj.Add(massPole[x, y]);

                    for (int z = x + 1; z < massPoleZnach.GetLength(0); z++)
                    {
                        //Для последующих если цвет равен
                        if (massPoleZnach[x, y] == massPoleZnach[z, y])
                        {
                            //записываем все значения строго параллельно до нового шара
                            tmpVertObj.Add(massPole[z, y]);

                            if (z == massPoleZnach.GetLength(0) - 1)
                            {
                                finalList.AddRange(tmpVertObj);
                                tmpVertObj.Clear();
                                break;
                            }

                        }
                        else
                        {
                            if (tmpVertObj.Count < 5)
                            {
                                tmpVertObj.Clear();
                                break;
                            }
                            else if (tmpVertObj.Count >= 5)
                            {
                                finalList.AddRange(tmpVertObj);
                                tmpVertObj.Clear();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    //Проверка по диагонали вниз вправо на повтор цветов
    //[0,0],[1,1],[2,2],[3,3],[4,4],[5,5],[6,6],[7,7],[8,8], 
    private void ProverkaDiagonalDownRight()
    {
        // Down-right starts need both x and y at 4 or less so that five cells fit on the diagonal.
        for (int x = 0; x <= massPoleZnach.GetLength(1) - 5; x++)
        {
            for (int y = 0; y <= massPoleZnach.GetLength(1) - 5; y++)
            {
                //Первая чейка != 0
                if (massPoleZnach[x, y] != 0)
                {
                    //Записать это значение в массив
                    tmpDiagDownRightObj.Add(massPole[x, y]);

                    for (int x1 = x + 1, y1 = y + 1; x1 < massPoleZnach.GetLength(0) && y1 < massPoleZnach.GetLength(1); x1++, y1++)
                    {
                        //Для последующих если цвет равен
                        if (massPoleZnach[x, y] == massPoleZnach[x1, y1])
                        {
                            //записываем все значения строго подряд до нового шара
                            tmpDiagDownRightObj.Add(massPole[x1, y1]);

                            // The run stops at whichever edge comes first. Its length is 9 minus
                            // the larger start coordinate: start [2,4] reaches [6,8], five cells.
                            if (y1 == massPoleZnach.GetLength(1) - 1 || x1 == massPoleZnach.GetLength(0) - 1)
                            {
                                finalList.AddRange(tmpDiagDownRightObj);
                                tmpDiagDownRightObj.Clear();
                                break;
                            }

                        }
                        else
                        {
                            if (tmpDiagDownRightObj.Count < 5)
                            {
                                tmpDiagDownRightObj.Clear();
                                break;
                            }
                            else if (tmpDiagDownRightObj.Count >= 5)
                            {
                                finalList.AddRange(tmpDiagDownRightObj);
                                tmpDiagDownRightObj.Clear();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    //Проверка по диагонали вверх вправо на повтор цветов
    //[8,0],[7,1],[6,2],[5,3],[4,4],[3,5],[2,6],[1,7],[0,8],
    private void ProverkaDiagonalUpRight()
    {
        // Up-right runs move to x-1 and y+1, so starts need x at least 4 and y at most 4.
        for (int x = massPoleZnach.GetLength(0) - 1; x >= 4; x--)
        {
            for (int y = 0; y <= massPoleZnach.GetLength(1) - 5; y++)
            {
                //Первая чейка != 0
                if (massPoleZnach[x, y] != 0)
                {
                    //Записать это значение в массив
                    tmpDiagUpRightObj.Add(massPole[x, y]);

                    for (int x1 = x - 1, y1 = y + 1; x1 >= 0 && y1 < massPoleZnach.GetLength(1); x1--, y1++)
                    {
                        //Для последующих если цвет равен
                        if (massPoleZnach[x, y] == massPoleZnach[x1, y1])
                        {
                            //записываем все значения строго подряд до нового шара
                            tmpDiagUpRightObj.Add(massPole[x1, y1]);

                            // Stops at row 0 or column 8. Start [4,0] reaches [0,4], five cells.
                            if (y1 == massPoleZnach.GetLength(1) - 1 || x1 == 0)
                            {
                                finalList.AddRange(tmpDiagUpRightObj);
                                tmpDiagUpRightObj.Clear();
                                break;
                            }

                        }
                        else
                        {
                            if (tmpDiagUpRightObj.Count < 5)
                            {
                                tmpDiagUpRightObj.Clear();
                                break;
                            }
                            else if (tmpDiagUpRightObj.Count >= 5)
                            {
                                finalList.AddRange(tmpDiagUpRightObj);
                                tmpDiagUpRightObj.Clear();
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    //Уничтожение совпадений
    public void DestroiLine(bool destrInNextstep)
    {

        if (finalList.Count != 0)
        {
            // Removes duplicate cells in place. The y-- after RemoveAt makes the next pass compare
            // the element that shifted into position y.
            for (int x = 0; x < finalList.Count; x++)
            {
                for (int y = x + 1; y < finalList.Count; y++)
                {
                    if (finalList[x] == finalList[y])
                    {
                        finalList.RemoveAt(y);
                        y--;
                    }
                }
            }

            for (int i = 0; i < finalList.Count; i++)
            {
                //Записать значения 0 в позиции
                massPoleZnach[Convert.ToInt32(finalList[i].tag[0].ToString()), Convert.ToInt32(finalList[i].tag[1].ToString())] = 0;
                listFreeCell.Add(finalList[i]);

                //Проверка какой шарик будем уничтожать
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "red")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(255.0f / 255.0f, 0.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "orange")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(255.0f / 255.0f, 185.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "yelow")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(255.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "green")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(0.0f / 255.0f, 255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "blue")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(0.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "blue2")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(0.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
                }
                if (finalList[i].GetComponentInChildren<BallScript>().GetComponent<SpriteRenderer>().sprite.name == "purple")
                {
                    ps = finalList[i].GetComponent<ParticleSystem>();
                    var main = ps.main;
                    main.startColor = new Color(255.0f / 255.0f, 0.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);
                }
                // The particle system is on the cell, not the ball, so it keeps playing after the
                // ball child is destroyed below.
                finalList[i].GetComponent<ParticleSystem>().Play();


                Destroy(finalList[i].GetComponentInChildren<BallScript>().gameObject);
            }

            // Scores the count after duplicates are removed.
            SetScore(finalList.Count);

            finalList.Clear();
            // Suppresses new spawns until a later check resets the flag.
            destroyObj = true;
            GetComponent<AudioSource>().PlayOneShot(audioClips[0]);
        }
        else
        {
            destroyObj = false;
        }

        // Raschet(true) always leaves the flag cleared, even after a clear.
        if (destrInNextstep)
        {
            destroyObj = false;
        }
    }

    //Анимация если выбран объект
    public void AnimPlay(bool check)
    {
        // First selection: play the select sound and start the chosen ball's touch animation.
        if (objSelect != null && objSelectTmp == null)
        {
            GetComponent<AudioSource>().PlayOneShot(audioClips[1], 0.1f);
            objSelectTmp = objSelect;
            objSelectTmp.GetComponentInChildren<Animator>().SetBool("isTouch", true);
        }
        else if (objSelect != objSelectTmp)
        {
            GetComponent<AudioSource>().PlayOneShot(audioClips[1], 0.1f);
            objSelectTmp.GetComponentInChildren<Animator>().SetBool("isTouch", false);
            objSelectTmp = objSelect;
            objSelectTmp.GetComponentInChildren<Animator>().SetBool("isTouch", true);
        }
        else if (objTarget != null && objSelect != null)
        {
            GetComponent<AudioSource>().PlayOneShot(audioClips[2], 0.1f);
            objSelectTmp.GetComponentInChildren<Animator>().SetBool("isTouch", false);
        }
    }

    public void NewGame()
    {
        // Deleting the save makes Start build a fresh board after the scene reloads.
        if (File.Exists(Application.persistentDataPath + "/saveLines.chg"))
        {
            File.Delete(Application.persistentDataPath + "/saveLines.chg");
        }

        SceneManager.LoadScene(0);
    }

    public void Quit()
    {
        // An unfinished game is saved. A finished one has its save removed so it cannot be
        // resumed.
        if (!gameOver)
        {
            SaveData();
        }
        else if (File.Exists(Application.persistentDataPath + "/saveLines.chg"))
        {
            File.Delete(Application.persistentDataPath + "/saveLines.chg");
        }

        Application.Quit();
    }

    //Выключение включение звука
    public void Mute(bool on)
    {
        // Sets the global listener volume and stores the choice for the next Start.
        if (on)
        {
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("Mute", 1);
        }
        else
        {
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("Mute", 0);
        }
    }

    public void SaveData()
    {
        //Бинарный файл
        FileStream fs = File.OpenWrite(Application.persistentDataPath + "/saveLines.chg");
        BinaryWriter writer = new BinaryWriter(fs);

        for (int x = 0; x < massPoleZnach.GetLength(0); x++)
        {
            for (int y = 0; y < massPoleZnach.GetLength(1); y++)
            {
                writer.Write(massPoleZnach[x, y]);
            }
        }
        for (int x = 0; x < massPolePredZnach.GetLength(0); x++)
        {
            for (int y = 0; y < massPolePredZnach.GetLength(1); y++)
            {
                writer.Write(massPolePredZnach[x, y]);
            }
        }
        writer.Write(score);
        writer.Flush();

        fs.Dispose();
        fs.Close();
    }

    public void LoadData()
    {
        // The top score comes from player preferences, not from this file.
        if (File.Exists(Application.persistentDataPath + "/saveLines.chg"))
        {
            FileStream fs = File.OpenRead(Application.persistentDataPath + "/saveLines.chg");
            BinaryReader reader = new BinaryReader(fs);

            for (int x = 0; x < massPoleZnach.GetLength(0); x++)
            {
                for (int y = 0; y < massPoleZnach.GetLength(1); y++)
                {
                    massPoleZnach[x, y] = reader.ReadInt32();
                }
            }
            for (int x = 0; x < massPolePredZnach.GetLength(0); x++)
            {
                for (int y = 0; y < massPolePredZnach.GetLength(1); y++)
                {
                    massPolePredZnach[x, y] = reader.ReadInt32();
                }
            }
            score = reader.ReadInt32();

            fs.Dispose();
            fs.Close();
        }
        // Runs even without a file, showing the current score.
        textScore.text = score.ToString();

        topScore = PlayerPrefs.GetInt("TopScore", 0);
        textTopScore.text = topScore.ToString();

        InicialSaveData();
    }

    private void InicialSaveData()
    {
        int i = 0;
        // Rebuilds the cell grid as Inicialis does but keeps the values just read from the file.
        for (int x = 0; x < massPole.GetLength(0); x++)
        {
            for (int y = 0; y < massPole.GetLength(1); y++)
            {
                massPole[x, y] = massCell[i];
                i++;
            }
        }
        //Инициализируем игровое поле и символизацию по массиву
        for (int x = 0; x < massPoleZnach.GetLength(0); x++)
        {
            for (int y = 0; y < massPoleZnach.GetLength(1); y++)
            {
                //Для обычного шарика
                if (massPoleZnach[x, y] != 0)
                {
                    // Each placed ball is recreated and its cell leaves listFreeCell. Preview
                    // balls below are recreated without touching the free list.
                    Instantiate(massPref[massPoleZnach[x, y] - 1], massPole[x, y].transform);
                    listFreeCell.Remove(massPole[x, y]);
                }


                //Для предв шарика
                if (massPolePredZnach[x, y] != 0)
                {
                    Instantiate(massPrefPred[massPolePredZnach[x, y] - 1], massPole[x, y].transform);
                }
            }
        }

        // A board saved full is checked straight away and may end the game.
        if (listFreeCell.Count == 0)
        {
            NoFreeCell();
        }
    }

    //Если приложение выключено
    private void OnApplicationPause(bool pause)
    {
        // This callback fires on both pause and resume. A finished game's save is deleted in
        // either case.
        if (pause && !gameOver)
        {
            SaveData();
        }
        else if (gameOver && File.Exists(Application.persistentDataPath + "/saveLines.chg"))
        {
            File.Delete(Application.persistentDataPath + "/saveLines.chg");
        }
    }

    public void OpenURL()
    {
        // Opens the store page through the platform's default handler.
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.lines");
    }

    public void OpenURLOtherGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    //Отображение очков и рекорда и добавление подсчета очков
    private void SetScore(int finalCount)
    {
        // The multiplier is 2, plus 1 for each cell beyond five. For example, 5 cells give 5 * 2 =
        // 10, 6 give 6 * 3 = 18, and 7 give 7 * 4 = 28.
        int x = 2;
        for (int i = 0; i < finalCount - 5; i++)
        {
            x += 1;
        }

        score += finalCount * x;
        textScore.text = score.ToString();

        // A new record is stored in preferences and reported to the same leaderboard GPSManager
        // uses. The report's result is ignored.
        if (score > topScore)
        {
            topScore = score;
            textTopScore.text = topScore.ToString();
            PlayerPrefs.SetInt("TopScore", topScore);
            Social.ReportScore(topScore, "YOUR_LEADERBOARD_ID", (bool succes) => { });
        }
    }

    #region TIMER
    void StartTimer()
    {
        // A 5-second countdown in 1-second steps.
        timer = new TimeSpan(0, 0, 5);
        sec = new TimeSpan(0, 0, 1);
        // Started by name, so the string must match the coroutine's method name.
        StartCoroutine("TimerGameMode0");
    }
    IEnumerator TimerGameMode0()
    {
        // When ads are turned off, the ad button is disabled at once. Finding it needs an active
        // object tagged ADSButton.
        if (AdsManager.check)
        {
            GameObject.FindWithTag("ADSButton").GetComponent<Button>().interactable = false;
        }

        // Five whole seconds minus one second per pass reach exactly zero after five waits.
        while (timer != new TimeSpan(0, 0, 0))
        {
            timer = timer.Subtract(sec);
            yield return new WaitForSeconds(1);
        }
        // After the countdown, the banner is requested only if ads are on and the banner is not
        // already showing, and the ad button is enabled.
        if (!AdsManager.check && !AdsManager.bannerShow)
        {
            AdsManager.BannerAds();
            GameObject.FindWithTag("ADSButton").GetComponent<Button>().interactable = true;
        }
        Debug.Log("++");
    }
    #endregion
}
