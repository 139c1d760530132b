using System;

/// <summary>
/// Flight settings kept on the rocket; nothing reads them yet.
/// </summary>
[Serializable]
public class FlyingVariables
{
}
