/*
 * Base for scenes: a constructor argument goes through build before Init runs; update and dispose
 * follow.
 */
using UnityEngine;

public abstract class SBase
{
    protected const int m_iLev = 7000;

	public abstract void Init();
    public abstract void update();
    public abstract void dispose();

    public SBase(object obj)
    {
        build(obj);
        Init();
    }
    public SBase()
    {
        Init();
    }

    public virtual void build(object obj)
    {
    }
}
