/*
 * Groups star components into a rating row. Initialize subscribes to every non-null star. A click
 * lights the stars before the clicked index and re-raises STAR_CLICK, while SetStars applies the
 * same lighting without raising the event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pirates.Components
{
    public class StarsComponent : MonoBehaviour
    {
        [SerializeField] private List<StarClickComponent> _stars;
		
        private readonly OneListener<int> _onStarClick = new OneListener<int>();
        
        public event Action<int> STAR_CLICK
        {
            add { _onStarClick.Add(value); }
            remove { _onStarClick.Remove(value); }
        }
		
        public void Initialize()
        {
            foreach (var star in _stars)
            {
                if (star != null)  
                {					
                    star.Initialize();
                    star.STAR_CLICK += OnStarClick;
                }
            }
        }
        
        private void OnStarClick(int index)
        {
            OnStarClick(index, false);
        }

        private void OnStarClick(int index, bool setFromCode)
        {
            // Indices from 0 through the star count are accepted. For 3 on five stars, images 0 to
            // 2 are shown and 3 and 4 are hidden. A value of 0 hides them all, and the count
            // itself lights them all.
            if (index >= 0 && index <= _stars.Count)
            {
                // установка состояния для всех звезд от 0 до нажатой
                for (var i = 0; i < _stars.Count; i++)
                {
                    // A null entry ends the update early, leaving later stars unchanged and
                    // skipping the event.
                    if (_stars[i] == null)
                        return;
					
                    if (i < index)
                        _stars[i].StarImage.gameObject.SetActive(true);
                    else
                        _stars[i].StarImage.gameObject.SetActive(false);
                }
				
                if (!setFromCode)
                    _onStarClick.Invoke(index);
            }
        }
		
        public void SetStars(int value)
        {
            OnStarClick(value, true);			
        }
    }
}
