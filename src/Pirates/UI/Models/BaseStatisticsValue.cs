/*
 * Immutable row models for statistics views: plain rows with a name, value text and colour;
 * variants with an icon; containers that hold child rows; and categories that hold containers.
 * Each row keeps a Key object that click handlers read back to tell what was clicked.
 */
using UnityEngine;
using Core;

namespace Pirates.UI.Models
{
	public abstract class BaseStatisticsValue : Observable
	{
		public readonly object Key;
		/// <summary>
		/// RGB colours written as 0-255 channels scaled to Unity's 0-1 range.
		/// </summary>
		protected static readonly Color kRedColor = new Color(170f / 255, 45f / 255, 54f / 255);
		protected static readonly Color kNormalColor = new Color(1f, 236f / 255, 195f / 255);
		protected static readonly Color kYellowColor = new Color(231/255f, 197/255f, 114/255f);

		public BaseStatisticsValue(object key)
		{
			Key = key;
		}
	}

	public class StatisticsValue : BaseStatisticsValue
	{
		public readonly string Name;
		public readonly string Value;
		public readonly StatisticsColor StatisticsColor;

		public StatisticsValue(object key, string name, string value, StatisticsColor color = StatisticsColor.Normal) : base(key)
		{
			Name = name;
			Value = value;
			StatisticsColor = color;
		}

		public Color Color
		{
			get
			{
				// Yellow overrides the first choice. Normal gives the normal colour, and every
				// other value, Red included, gives red.
				var color = StatisticsColor == StatisticsColor.Normal ? kNormalColor : kRedColor;
				color = StatisticsColor == StatisticsColor.Yellow ? kYellowColor : color;
				return color;
			}
		}

		/// <summary>
		/// True only for Red, so a Yellow row does not count as red.
		/// </summary>
		public virtual bool IsRed { get { return StatisticsColor == StatisticsColor.Red; } }
	}

	public sealed class StatisticsWithIconValue : StatisticsValue
	{
		public readonly AsyncSprite Icon;

		public StatisticsWithIconValue(object key, string name, string value, AsyncSprite icon) : base(key, name, value)
		{
			Icon = icon;
		}
	}

	public class ContainerStatisticsValue : BaseStatisticsValue
	{
		public readonly string Name;
		public readonly string Value;
		public readonly bool IsRed;
		/// <summary>
		/// Child rows shown under the container's header. The list starts empty and builders fill
		/// it after construction.
		/// </summary>
		public readonly System.Collections.Generic.List<StatisticsValue> Items;

		public ContainerStatisticsValue(object key, string name, string value, bool isRed = false) : base(key)
		{
			Items = new System.Collections.Generic.List<StatisticsValue>();
			Name = name;
			Value = value;
			IsRed = isRed;
		}

		/// <summary>
		/// A container is only ever red or normal, with no yellow option.
		/// </summary>
		public Color Color { get { return IsRed ? kRedColor : kNormalColor; } }
	}

	public sealed class ContainerStatisticsWithIconValue : ContainerStatisticsValue
	{
		public readonly AsyncSprite Icon;

		public ContainerStatisticsWithIconValue(object key, string name, string value, AsyncSprite icon, bool isRed = false) : base(key, name, value, isRed)
		{
			Icon = icon;
		}
	}

	public sealed class CategoryContainerStatisticsValue : BaseStatisticsValue
	{
		public readonly string Name;
		/// <summary>
		/// Containers grouped under one category heading, added after construction.
		/// </summary>
		public readonly System.Collections.Generic.List<ContainerStatisticsValue> Items;

		public CategoryContainerStatisticsValue(object key, string name) : base(key)
		{
			Name = name;
			Items = new System.Collections.Generic.List<ContainerStatisticsValue>();
		}
	}
}
