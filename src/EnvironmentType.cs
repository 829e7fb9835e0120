/// <summary>
/// Two environment kinds a value can name: Street or Roof.
/// </summary>
public enum EnvironmentType
{
    Street,
    Roof
}
