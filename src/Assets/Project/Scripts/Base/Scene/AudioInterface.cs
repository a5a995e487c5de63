using UnityEngine;

namespace Assets.Project.Scripts.Base.Scene
{
	/// <summary>
	/// Интерфейс аудио
	/// </summary>
    public interface AudioInterface
    {
		/// <summary>
		/// Проиграть звук
		/// </summary>
		/// <param name="soundId">ID звука</param>
        float Set(int soundId);
		/// <summary>
		/// Удаление
		/// </summary>
		void Remove();
		/// <summary>
		/// Принять громкость
		/// </summary>
		void ApplyVolume();
    }
}
