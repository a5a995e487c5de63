using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Project.Scripts.Base.Scenario;

namespace Assets.Project.Scripts.Base.Scene
{
    /// <summary>
    /// Статус сцены
    /// </summary>
    public enum Status
    {
        /// <summary>
        /// Values start at 1, so default(Status), which is 0, matches no state.
        /// </summary>
        UNLOCK = 1,
        RUN_SCENARIO = 2,
        RUN_DIALOG = 3,
    }
	/// <summary>
	/// Интерфейс сцены
	/// </summary>
    public interface SceneInterface
    {		
        /// <summary>
        /// Считывает локацию
        /// </summary>
        SceneMap MapLocation { get; }
		/// <summary>
		/// Считывает заскейленные объекты
		/// </summary>
		SceneZoom[] ZoomObjects { get; }
		/// <summary>
		/// Запустить тряску на определённое время
		/// </summary>
		/// <param name="waitTime"> Время тряски в мсек</param>
        void SetQuake(int waitTime);
		/// <summary>
		/// Развернуть объект
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
		/// <param name="direction"> Направление объекта</param>
        void Turn(int objectId, int direction);
		/// <summary>
		/// Начать говорить
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
        void SpeakBegin(int objectId);
		/// <summary>
		/// Закончить говорить
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
        void SpeakEnd(int objectId);
		/// <summary>
		/// Двигать объект к другому объекту
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
		/// <param name="toObjectId"> Объект, к которому необходимо подойти </param>
        float SetMove(int objectId, int toObjectId);
		/// <summary>
		/// Остановить объект
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
		/// <param name="jumpToEnd"> анимация переносится на конец</param>
        void Stop(int objectId, bool jumpToEnd = false);
		/// <summary>
		/// Установить позицию объекта
		/// </summary>
		/// <param name="objectId">ID объекта</param>
		/// <param name="x">координата Х</param>
		/// <param name="y">координата У</param>
        void SetPos(int objectId, float x, float y);
		/// <summary>
		/// Поставить объект в позицию другого объекта
		/// </summary>
		/// <param name="objectId"> ID объекта</param>
		/// <param name="toObjectId"> Объект, в позицию которого необходимо поставить</param>
        void Jump(int objectId, int toObjectId);
		/// <summary>
		/// Воспроизвести анимацию
		/// </summary>
		/// <param name="objectId">ID объекта</param>
		/// <param name="idAnimation">ID анимации</param>
        void BaseAction(int objectId, int idAnimation);
		/// <summary>
		/// При конце сценария
		/// </summary>
        void OnEndScenario();
		/// <summary>
		/// Запустить диалог
		/// </summary>
		/// <param name="idDialog">ID диалога</param>
        void RunDialog(int idDialog);
		/// <summary>
		/// Статус выполнения сценария
		/// </summary>
        bool IsPlayScenario();
		/// <summary>
		/// Найти по ID аудиоклип сценария
		/// </summary>
		/// <param name="id">ID клипа</param>
        AudioClip FindScenarioClip(int id);
		/// <summary>
		/// Выбрана строчка в диалоге
		/// </summary>
		/// <param name="line">Номер строчки</param>
        void OnUserClicksDialog(int line);
		/// <summary>
		/// Получить статус сцены
		/// </summary>
        Status GetStatus();
		/// <summary>
		/// Обработка клика мыши по сцене
		/// </summary>
		/// <param name="pointInWorldSpace">Координаты клика</param>
		/// <param name="extendedTest">true- тестирование активных объектов, false? - объекты которые могут быть перемещены</param>
		SceneObject TraceScene(Vector2 pointInWorldSpace, bool extendedTest);
		/// <summary>
		/// Выполнить действие
		/// </summary>
		/// <param name="cursorPosition">координата на карте</param>
		void MoveToPoint(Vector3 cursorPosition);

		/// <summary>
		/// Установить активный котроллер
		/// </summary>
		/// <param name="name">Имя контроллера сцены</param>
		bool SetActiveController( string name);
		/// <summary>
		/// Узнать имя активного контроллера
		/// </summary>
		string GetActiveController();
		/// <summary>
		/// Узнать существует ли в сцене контроллер
		/// </summary>
		/// <param name="name">Имя контроллера сцены</param>
		bool FindController( string name);
		/// <summary>
		/// Присоединить, от загрузки, контроллер
		/// </summary>
		void SetupActiveController();
		/// <summary>
		/// Установить имя активного контроллера
		/// </summary>
		/// <param name="name">Имя контроллера сцены</param>
        void SetActiveControllerName( string name);
		/// <summary>
		/// Полуить имя активного контроллера
		/// </summary>
        string GetActiveControllerName();
		/// <summary>
		/// Выполнить сценарий
		/// </summary>
		/// <param name="currentAction">Активное действие сцены</param>
		/// <param name="objectName">Имя объекта сцены</param>
		/// <param name="itemName">Имя иконки активного предмета</param>
        bool ExecuteScenario( Action currentAction, string objectName, string itemName = null);
        /// <summary>
		/// Получить возможные действия над объектом
		/// </summary>
		/// <param name="objectName">Имя объекта</param>
		/// <param name="strings">Возможные действия</param>
        void GatherActions( string objectName, ref List<string> strings);
		/// <summary>
		/// Зоны перемещения персонажей
		/// </summary>
        List<PolygonCollider2D> GetZoneColliders();
		/// <summary>
		/// Узнать локации
		/// </summary>
        string GetLocationName();
		/// <summary>
		/// Эффект текущего сценария
		/// </summary>
		AudioClip GetSoundEffect();
		/// <summary>
		/// Музыка локации
		/// </summary>
		AudioClip GetMusic();
		/// <summary>
		/// Все диалоги
		/// </summary>
		Dialogs Dialogs();
		/// <summary>
		/// A public GetEnumerator lets foreach run over a SceneInterface directly; items come back
		/// as object.
		/// </summary>
		IEnumerator GetEnumerator();
		/// <summary>
		/// Найти объект по ID
		/// </summary>
		/// <param name="objectId">ID объекта</param>
		SceneObject FindSceneObject( int objectId);
		/// <summary>
		/// Returns an array for the id, unlike FindSceneObject.
		/// </summary>
		SceneObject[] FindSceneObjects( int objectId);
		/// <summary>
		/// Считывает положение камеры
		/// </summary>
		Vector2 GetPosController();
		/// <summary>
		/// Считывает ширину сцены
		/// </summary>
		float GetWidthBackground();
		/// <summary>
		/// Разрешить движение камеры
		/// </summary>
		bool IsFloatingCamera();
		/// <summary>
		/// Считывает текущую карту
		/// </summary>
		MapPart GetCurrentMap();
		/// <summary>
		/// Экспортировать объект
		/// </summary>
		/// <param name="sceneObjects">Список объектов сцены</param>
		void Export( ref List<int> sceneObjects);
		/// <summary>
		/// Импортировать объект
		/// </summary>
		/// <param name="sceneObjects">Список объектов сцены</param>
		void Import( List<int> sceneObjects);
		/// <summary>
		/// Принять интерфейс отображения
		/// </summary>
		void ApplyInterface();
		/// <summary>
		/// Принять громкость
		/// </summary>
		void ApplyVolume();
		/// <summary>
		/// Остановить все контроллеры сцены
		/// </summary>
		void StopAllConstrollers();
		/// <summary>
		/// Высвободить пространство сцены
		/// </summary>
		void ReleaseShape();
		/// <summary>
		/// Сгенерировать сцену
		/// </summary>
		/// <param name="sceneObject">Объект сцены</param>
		/// <param name="texture">Текстура объекта сцены</param>
		void GenerateShape(SceneObject sceneObject, Texture2D texture);
	}
}
