/*
 * Plain data record for one board object, holding category, number and type plus either a count or
 * a saved position and rotation.
 */
using UnityEngine;

public class CoinPusherObjectData {
    public int category;
    public int number;
    public int type;
    public int count;
    
    public float px;
    public float py;
    public float pz;
    public float rx;
    public float ry;
    public float rz;
    
    public CoinPusherObjectData(int ca, int nu, int ty, int co)
    {
        category = ca;
        number = nu;
        type = ty;
        count = co;
    }

    /// <summary>
    /// Used for saved board objects; BornObject with bornPos 3 reads these position and rotation
    /// values.
    /// </summary>
    public CoinPusherObjectData(int ca, int nu, int ty, float p_x, float p_y, float p_z, float r_x, float r_y, float r_z)
    {
        category = ca;
        number = nu;
        type = ty;
        px = p_x;
        py = p_y;
        pz = p_z;
        rx = r_x;
        ry = r_y;
        rz = r_z;
    }
}
