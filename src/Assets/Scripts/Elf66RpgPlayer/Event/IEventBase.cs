/// <summary>
/// Base for script events: subclasses must implement Init, Update does nothing by default, and
/// IsFinish defers to Finish, which returns true unless overridden.
/// </summary>
public abstract class IEventBase
{
    public abstract bool Init();
    public virtual void Update()
    {
    }
    public virtual bool Finish()
    {
        return true;
    }
    public virtual bool IsFinish()
    {
        return this.Finish();
    }
}
