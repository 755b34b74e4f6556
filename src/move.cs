/*
 * Moves this object horizontally by an input axis times 3. asd selects the custom manager's
 * smoothed axis at height 0; otherwise Unity's built-in axis of the same name is used at height
 * -2.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class move : MonoBehaviour
{
    public CustomInputManager inpt; //Custom Input manager script
    public bool asd;
    public Player[] player;

    void Update()
    {
        if (asd)
        {
            transform.position = new Vector2(inpt.GetAxis("Player1Axis") * 3, 0);
        }
        else
        {
            transform.position = new Vector2(Input.GetAxis("Player1Axis") * 3, -2);
        }
    }
}
