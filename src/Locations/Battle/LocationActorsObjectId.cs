using System;
using System.Collections.Generic;

namespace Locations.Battle
{
  /// <summary>
  /// Maps location object ids to actors. The id is the list index.
  /// </summary>
  public class LocationActorsObjectId: IDisposable
  {
    //откроем прив не TFightUnit , а TFightActor, так как слежу за объектом, а не конкретно за юнитом
    private readonly List<TFightActor> _actors;
        
    public LocationActorsObjectId()
    {
      //пуская, 0й индекс указывает на null, так как в функции MediatorManager - MediatorRemove в cmd в случае, если 
      //actor был удален уже, записывается значение 0, чтобы не было неопределенности и выбрасывания exception
      _actors = new List<TFightActor>{ null };
    }

    /// <summary>
    /// Получение следующего идентификатора, который будет присвоен юниту при добавлении его в массив
    /// </summary>
    public int GetNextLocationId()
    {
      return _actors.Count;
    }

    /// <summary>
    /// Добавить юнита в массив. Сохранение происходит в зависимости от locationObjectId для удобства использования при поиске.
    /// </summary>
    public void AddAtNextLocationId(TFightActor actor)
    {
      // Must be called after GetNextLocationId, with nothing added in between, or the id will no
      // longer match the index.
      _actors.Add(actor);
    }

    public TFightActor Get(int locationObjectId)
    {
      // An id outside the list throws, while id 0 gives null.
      return _actors[locationObjectId];
    }

    /// <summary>
    /// Очистка массива
    /// </summary>
    public void Dispose()
    {
      _actors.Clear();
    }
  }
}
