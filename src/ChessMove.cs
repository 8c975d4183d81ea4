/*
 * Moves a piece across a board one grid cell at a time, turning grid coordinates into world
 * positions through a ChessMap found by name in Start. Each frame it first ties depth to height,
 * then, once a path is set and speed is nonzero, shakes once for a second before stepping. After
 * that it repeatedly tweens to the next cell, chosen by the move pattern, the column parity and
 * the current path entry, waiting for the tween time plus m_MoveDelay between steps. The path
 * index wraps to the start after the last entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChessMove : MonoBehaviour
{
    public Vector2 curPos;
    ChessMap chessMap;

    public enum ChessMovePattern
    {
        Vertically,
        DiagonallyLeftUp,
        DiagonallyRightUp,
    }

    public ChessMovePattern m_MovePatter;
    public List<int> m_Path;

    public float m_MoveDelay;
    public int m_MoveSpeed;
    int m_Count;
    float m_Time;
    public bool m_NotShake;

    void Start()
    {
        chessMap = GameObject.Find("ChessMap").GetComponent<ChessMap>();
        gameObject.transform.position = chessMap.GetPos(curPos);
    }
    void Update()
    {
        Vector3 pos = gameObject.transform.position;
        // z follows y (y 1.5 gives z 15), so pieces higher on the board get a larger depth.
        pos.z = pos.y * 10;
        gameObject.transform.position = pos;

        if (m_Path.Count == 0 || m_MoveSpeed == 0)
        {
            return;
        }
        // The shake runs only once; setting m_Time to 1 makes the first step wait until the
        // one-second shake is over.
        if (!m_NotShake)
        {
            m_Time = 1f;
            iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(0.1f, 0.1f, 0), "time", m_Time));
            m_NotShake = true;
        }
        if (m_Time > 0)
        {
            m_Time -= Time.deltaTime;
            return;
        }
        Vector2 vec = new Vector2(0, 1);
        if (m_MovePatter == ChessMovePattern.DiagonallyLeftUp)
        {
            vec = new Vector2(-1, 1);
            // In the diagonal patterns the column parity decides the step: an odd x with entry 1,
            // or an even x with entry -1, moves sideways only. Example: DiagonallyLeftUp at x 3
            // with entry 1 gives (-1,0), while at x 2 it gives (-1,1).
            if (curPos.x % 2 == 1 && m_Path[m_Count] == 1)
            {
                vec = new Vector2(-1, 0);
            }
            else if (curPos.x % 2 == 0 && m_Path[m_Count] == -1)
            {
                vec = new Vector2(-1, 0);
            }
        }
        else if (m_MovePatter == ChessMovePattern.DiagonallyRightUp)
        {
            vec = new Vector2(1, 1);
            if (curPos.x % 2 == 1 && m_Path[m_Count] == 1)
            {
                vec = new Vector2(1, 0);
            }
            else if (curPos.x % 2 == 0 && m_Path[m_Count] == -1)
            {
                vec = new Vector2(1, 0);
            }
        }
        // The entry scales the step, so -1 reverses it; entry -1 at x 2 with vec (-1,1) moves the
        // piece by (1,-1).
        curPos = curPos + (float)m_Path[m_Count] * vec;
        Vector3 movePos = chessMap.GetPos(curPos);
        // Speed 4 gives a 0.5 s tween, and the next step waits 0.5 s plus the delay.
        float easeTime = 2f / m_MoveSpeed;
        iTween.MoveTo(gameObject, iTween.Hash("position", movePos, "easetype", iTween.EaseType.easeInOutQuad, "time", easeTime));
        m_Time = 2f / m_MoveSpeed + m_MoveDelay;
        m_Count++;
        if (m_Count == m_Path.Count)
        {
            m_Count = 0;
        }
    }
}
