using UnityEngine;

namespace Assets.Project.Scripts.Base.Scene {
	/// <summary>
	/// Интерфейс строк
	/// </summary>
    public interface StringsInterface
    {
		/// <summary>
		/// Загрузить данные
		/// </summary>
        void Initialize();
		/// <summary>
		/// Узнать строку по ID строки
		/// </summary>
		/// <param name="id">ID строки</param>
		string GetString(int id);
		/// <summary>
		/// Узнать имя объекта по ID
		/// </summary>
		/// <param name="id">ID строки</param>
		string FindObjectName( int id);
		/// <summary>
		/// Перевести строку
		/// </summary>
        string TranslateString(string label);
		/// <summary>
		/// Получить имя файла озвучки
		/// </summary>
        string StringIDToSoundFilePath(int id);
		/// <summary>
		/// Перейти к строке по ID
		/// </summary>
		/// <param name="id">ID строки</param>
		void SetFirstString(int id);
		/// <summary>
		/// Узнать строку по индексу
		/// </summary>
		string GetStringByIndex(int index);
		/// <summary>
		/// Получить индекс первой строки по ID
		/// </summary>
		/// <param name="id">ID строки</param>
		int GetFirstStringIndex(int id);
		/// <summary>
		/// Получить индекс последней строки по ID
		/// </summary>
		/// <param name="id">ID строки</param>
		int GetLastStringIndex(int id);
    }
}
