/// <summary>
/// Keeps the last awoken instance of T in I.
/// </summary>
public class ALRORIOSingleton<T> : ALRORIO where T : ALRORIOSingleton<T>
{
    public static T I;

    protected override void Awake()
    {
        base.Awake();
        I = (T)this;
    }
}
