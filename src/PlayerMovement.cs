/*
 * Remembers where a player started so that Revive can return it there and reactivate it; before
 * SetInitialPostion is called, Revive uses (0, 0, 0).
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    private Vector3 m_InitialPosition;

    public void SetInitialPostion(Vector3 _position)
    {
        m_InitialPosition = _position;
        transform.position = _position;
    }

    public void Revive()
    {
        transform.position = m_InitialPosition;
        gameObject.SetActive(true);
    }
}
