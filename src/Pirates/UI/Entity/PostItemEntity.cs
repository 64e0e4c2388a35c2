/*
 * Plain data for one row in a post list: texts, an icon, read and unread colour pairs and two
 * flags. The dialogs mediator builds one per dialog, and Id holds the dialog id that clicks and
 * checks send back.
 */
using System;
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class PostItemEntity
    {
        public long Id
        {
            get;
            set;
        }

        public int Type
        {
            get;
            set;
        }

        public AsyncSprite IconSprite
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string Date
        {
            get;
            set;
        }

        public string Time
        {
            get;
            set;
        }

        /// <summary>
        /// The dialogs mediator fills every read/unread pair with the same two colour constants.
        /// </summary>
        public Color TitleReadColor
        {
            get;
            set;
        }

        public Color TitleUnreadColor
        {
            get;
            set;
        }

        public Color DescriptionReadColor
        {
            get;
            set;
        }

        public Color DescriptionUnreadColor
        {
            get;
            set;
        }

        public Color TimeDateReadColor
        {
            get;
            set;
        }

        public Color TimeDateUnreadColor
        {
            get;
            set;
        }

        public bool UnreadEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Copied from the mediator's selected-id list when the row is built. ItemCheck reads it
        /// back to decide whether to add or remove the id.
        /// </summary>
        public bool Selected
        {
            get;
            set;
        }
    }
}
