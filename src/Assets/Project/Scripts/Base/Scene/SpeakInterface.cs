namespace Assets.Project.Scripts.Base.Scene
{
	/// <summary>
	/// Интерфейс персонажа
	/// </summary>
    public interface SpeakInterface
    {
		/// <summary>
		/// Говорить
		/// </summary>
		/// <param name="objectId">ID объекта</param>
		/// <param name="textId">ID текста</param>
        float Set(int objectId, int textId);
		/// <summary>
		/// Удалить персонажа
		/// </summary>
		void Remove();
		/// <summary>
		/// Принять громкость
		/// </summary>
        void ApplyVolume();
		/// <summary>
		/// Статус проигрывания
		/// </summary>
        bool IsPlaying();
    }
}
