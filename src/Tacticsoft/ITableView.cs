/*
 * Gets or creates table cells by Type, string key or generic type; the generic Create overloads
 * also require T to be a Component.
 */
using UnityEngine;
using System;

namespace Tacticsoft
{
	public interface ITableView
	{
		ITableViewCell Get (Type type);
		T Get<T> (string key) where T : ITableViewCell;
		T Get<T> () where T : ITableViewCell;

		ITableViewCell Create (Type type);
		T Create<T> (string key) where T : Component, ITableViewCell;
		T Create<T> () where T : Component, ITableViewCell;
	}
}
