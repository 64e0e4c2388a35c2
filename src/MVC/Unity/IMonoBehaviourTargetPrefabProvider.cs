/*
 * Mediator provider exposing its MonoBehaviour target, whether it was provided, and an activity
 * toggle.
 */
using MVC.Mediator;
using System;
using UnityEngine;

namespace MVC.Unity
{
    public interface IMonoBehaviourTargetPrefabProvider : IMediatorProvider , IDisposable
    {
        MonoBehaviour Target { get; }
        bool Provided { get; }
        void SetActive(bool value);
    }


}
