using Assets.Project.Scripts.Base.Scene.Dialog;
using UnityEngine;

namespace Assets.Project.Scripts.Base.Scenario
{
	/// <summary>
	/// Интрефейс скриптов
	/// </summary>
    public interface ScenarioInterface
    {
		/// <summary>
		/// Загрузить файл скрипта
		/// </summary>
        bool Load(TextAsset testText);
		/// <summary>
		/// Загрузить файл скрипта
		/// </summary>
        bool Load(string fileName);
		/// <summary>
		/// Выгрузить файл скрипта
		/// </summary>
        void Unload();
		/// <summary>
		/// Пропуск комманды
		/// </summary>
		void SkipCommand (bool dblClick);
    }
}
