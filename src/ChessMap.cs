/*
 * Builds a fixed table of world positions for a 9 by 5 grid in Awake and answers grid-to-world
 * lookups through GetPos.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChessMap : MonoBehaviour
{

    public Vector3 m_Origin = new Vector3( 0.0f, 0.0f, 0.0f);
    public Vector3 m_Xdiff = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 m_Ydiff = new Vector3(0.0f, 0.0f, 0.0f);

    public bool m_debug;

    private Dictionary<int,Vector3> m_Map;
    
    void Awake ()
    {
        m_Map = new Dictionary<int, Vector3>();

        // Set PosOrigin if not setted in Editor
        if( m_Origin == Vector3.zero )
        {
            m_Origin = new Vector3(-8.25f, -5.55f, 0.0f);
        }
        //Set PosXDiff if not setted in Editor
        if( m_Xdiff == Vector3.zero )
        {
            m_Xdiff = new Vector3(2.07f, 0.0f, 0.0f);
        }
        //Set PosYDiff if not setted in Editor
        if( m_Ydiff == Vector3.zero )
        {
            m_Ydiff = new Vector3(0.0f, 2.07f, 0.0f);
        }

        for ( int x = 0; x < 9; x ++)
        {
            for( int y = 0; y < 5; y ++ )
            {
                Vector3 xy = m_Origin + x * m_Xdiff + y * m_Ydiff;
                // Odd columns sit one unit lower. With the defaults, cell (3,2) gives -8.25+6.21
                // and -5.55+4.14-1, which is (-2.04, -2.41, 0).
                if (x % 2 == 1)
                {
                    xy = xy + new Vector3( 0.0f, -1.0f, 0.0f);
                }
                if( m_debug)
                {

                    GameObject debugPrefab = (GameObject)Resources.Load("Prefabs/Debug/DebugStar");
                    Instantiate(debugPrefab, xy , Quaternion.identity);
                }

                // z is cleared only after the debug marker is placed, so markers keep the origin's
                // z.
                xy.z = 0.0f;
                m_Map.Add(x * 10 + y, xy);
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
    }

    public Vector3 GetPos(Vector2 pos)
    {
        if( pos.x < 0 || pos.y < 0)
        {
            return Vector3.zero;
        }
        // Coordinates are truncated. An x above 8, or a y from 5 to 9, gives a key absent from the
        // map, and the dictionary indexer then throws KeyNotFoundException.
        int key = (int)pos.x * 10 + (int)pos.y;
        return m_Map[key];
    }
    
    // Update is called once per frame
    void Update ()
    {
	}
}
