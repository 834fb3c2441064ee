/// <summary>
/// A choice of none or one of three face buttons: A, X, Y.
/// </summary>
public enum ButtonMash
{
    None,
    A,
    X,
    Y
}
