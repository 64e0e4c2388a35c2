/*
 * Header for a bonus table that sets its two column titles. A missing Text reference makes its
 * getter return an empty string and its setter do nothing. Dispose blanks both titles.
 */
using System;
using Common.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
    public class InfoComplementTitleItem : MonoBehaviour, IDisposable
    {
        [SerializeField] private Text _firstTitle;
        [SerializeField] private Text _secondTitle;
        public string FirstTitle
        {
            get
            {
                if (_firstTitle != null)
                {
                    return _firstTitle.text;
                }
                return String.Empty;
            }
            set
            {
                if (_firstTitle != null)
                {
                    _firstTitle.text = value;
                }
            }
        }

        public string SecondTitle
        {
            get
            {
                if (_secondTitle != null)
                {
                    return _secondTitle.text;
                }
                return String.Empty;
            }
            set
            {
                if (_secondTitle != null)
                {
                    _secondTitle.text = value;
                }
            }
        }

        public void Dispose()
        {
            FirstTitle = String.Empty;
            SecondTitle = String.Empty;
        }
    }
}
