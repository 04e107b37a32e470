/*
 * Moves a ball along a path of cell objects one cell at a time, then hands control back to the
 * game manager. MoveBall starts the coroutine, and only after the last cell is reached does it run
 * move, Raschet(false) and NextStep, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    private GameManager gameManager;
    Vector3 endPos;

    // Start is called before the first frame update
    void Start()
    {
        endPos = new Vector3(0f, 0f, -2f);
        gameManager =
            GameObject.FindGameObjectWithTag("GameManager").
            GetComponent<GameManager>();
    }

    private IEnumerator MoveCoroutine(List<GameObject> listWayCell) {
        gameObject.GetComponent<Animator>().applyRootMotion = true;
        for (int i = 0; i < listWayCell.Count; i++)
        {
            gameObject.transform.SetParent(listWayCell[i].transform);
            // MoveTowards returns endPos exactly once the ball is within Time.deltaTime * 50 of
            // it, so this exact comparison does end.
            while (gameObject.transform.localPosition != endPos)
            {
                gameObject.transform.localPosition =
                    Vector3.MoveTowards(gameObject.transform.localPosition, endPos,
                                        Time.deltaTime * 50f);
                yield return null;
            }
        }
        gameObject.GetComponent<Animator>().applyRootMotion = false;
        gameManager.move = true;
        gameManager.Raschet(false);
        gameManager.NextStep();
    }

    /// <summary>
    /// The coroutine holds the same list object, so any change the caller makes to it during the
    /// move changes the path walked.
    /// </summary>
    public void MoveBall(ref List<GameObject> listWayCell) {
        StartCoroutine(MoveCoroutine(listWayCell));
    }
}
