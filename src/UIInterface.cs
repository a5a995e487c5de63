/// <summary>
/// Интерфейс UI
/// </summary>
public interface UIInterface
{
}
