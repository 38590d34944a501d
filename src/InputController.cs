/*
 * Turns the first touch's swipe, or an arrow-key press, into an Action_Move event carrying a unit
 * move direction and a Y rotation in degrees. Touch and keys are only read while the game state is
 * Play. The E key, checked before that gate, wipes all PlayerPrefs in any state.
 */
using System;
using UnityEngine;

public class InputController : Singleton<InputController>
{
    Vector3 StartTouchPosition; //координаты нажатия пальца на экран
    Vector3 EndTouchPosition; //координаты отпускания пальца на экран

    public event Action<Vector3, Vector3> Action_Move;

    private void Update()
    {
        // This also clears the saved level counter, which LevelController reads when it next
        // spawns levels.
        if(Input.GetKeyDown(KeyCode.E))
        {
            PlayerPrefs.DeleteAll();
        }

        if (GameController.Instance.CurrentGameState != GameController.GameState.Play) //если игра не начата, то ничего не делаем
          return;
        if (Input.touches.Length > 0) //если количество касаний экрана больше нуля, то      
        {
            Touch t = Input.GetTouch(0);//Записываем первое касание в переменную t 
            if(t.phase == TouchPhase.Began)
            {
                // The start point is set only on Began. Each later Moved frame therefore measures
                // from the original touch point, not from the previous frame.
                StartTouchPosition = new Vector2(t.position.x, t.position.y);
            }
            if(t.phase == TouchPhase.Moved)
            {
                EndTouchPosition = new Vector2(t.position.x, t.position.y);
            }
            if (t.phase == TouchPhase.Moved)
            {
                EndTouchPosition = new Vector2(t.position.x, t.position.y);

                // A swipe counts only once it is more than 5 pixels from the start on either axis.
                if (Math.Abs(EndTouchPosition.y - StartTouchPosition.y) > 5f || Math.Abs(EndTouchPosition.x - StartTouchPosition.x) > 5f)
                {
                    double angle = Angle(StartTouchPosition, EndTouchPosition);
                    // The windows leave out a 2° band around 0, ±90 and ±180. A pure right swipe
                    // (0°) or a pure up swipe (-90°) fires nothing. Diagonals are what map:
                    // up-right (-45°) is "up", down-right (45°) is "right", down-left (135°) is
                    // "down" and up-left (-135°) is "left".
                    if (angle > -89 && angle < -1) //если угол отрицательный
                    {
                       Debug.Log("up swipe");
                       InvokeMoveAction(new Vector3(0, 0, 1f), new Vector3(0, 0, 0));
                    }
                    if (angle > 91 && angle < 179) //если угол положительный
                    {
                        Debug.Log("down swipe");
                        InvokeMoveAction(new Vector3(0, 0, -1f), new Vector3(0, -180, 0));
                    }
                    if (angle > -179 && angle < -91) //если угол отрицательный
                    {
                        Debug.Log("left swipe");
                        InvokeMoveAction(new Vector3(-1f, 0, 0), new Vector3(0, -90, 0));
                    }
                    if (angle > 1 && angle < 89) //если угол положительный
                    {
                        Debug.Log("right swipe");
                        InvokeMoveAction(new Vector3(1f, 0, 0), new Vector3(0, 90, 0));
                    }
                }
            }
        }

        // Keys act even during a touch. The else-if chain fires at most one direction per frame.
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            InvokeMoveAction(new Vector3(0, 0, 1f), new Vector3(0, 0, 0));
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            InvokeMoveAction(new Vector3(0, 0, -1f), new Vector3(0, -180, 0));
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            InvokeMoveAction(new Vector3(-1f, 0, 0), new Vector3(0, -90, 0));
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            InvokeMoveAction(new Vector3(1f, 0, 0), new Vector3(0, 90, 0));
        }
    }

    double Angle(Vector2 start, Vector2 end)
    {
        // Screen Y grows upward, so the Y difference is reversed. For example, start (0,0) and end
        // (10,10) give atan2(-10,10), which is -45°.
        return Math.Atan2(start.y - end.y,  end.x - start.x) * Mathf.Rad2Deg;
    }

    void InvokeMoveAction(Vector3 _direction, Vector3 _rotate)
    {
        // With no subscribers, nothing happens.
        Action_Move?.Invoke(_direction, _rotate);
    }
}
