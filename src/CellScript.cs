/*
 * Turns a single-touch press on a cell into a select or a move. A cell holding a ball becomes
 * objSelect, and an empty cell pressed after a selection becomes objTarget and starts BallMove.
 * Presses do nothing while gameManager.move is false.
 */
using UnityEngine;

public class CellScript : MonoBehaviour
{
    public GameManager gameManager;

    //кликнули на ячейку с мячом
    private void OnMouseDown()
    {
        if (Input.touchCount == 1)
        {
            //клик по мячу
            if (gameObject.GetComponentInChildren<BallScript>() != null && gameManager.move)
            {
                gameManager.objSelect = gameObject;
                gameManager.AnimPlay(true);
            }
            else
            {
                if (gameObject.GetComponentInChildren<BallScript>() == null && gameManager.objSelect != null && gameManager.move)
                {
                    gameManager.objTarget = gameObject;
                    gameManager.AnimPlay(false);
                    gameManager.BallMove();
                }
            }
        }
    }
}
