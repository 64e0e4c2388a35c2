/*
 * Base for social network services. It exposes initialize-success, initialize-error and
 * friends-loaded events, which subclasses raise through the protected listeners. It keeps the
 * friends list and service identity fields, and provides empty virtual hooks for posting, invites,
 * payments and balance. Initialize must run before any friends query, since it creates the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Integration
{
	public class SocialServiceBase
	{
		protected readonly OneListener _onInitializeError = new OneListener();
		protected readonly OneListener _onInitializeSuccess = new OneListener();
		protected readonly OneListener _onGetFriends = new OneListener();

		public event Action OnInitializeError
		{
			add { _onInitializeError.Add(value); }
			remove { _onInitializeError.Remove(value); }
		}

		public event Action OnInitializeSuccess
		{
			add { _onInitializeSuccess.Add(value); }
			remove { _onInitializeSuccess.Remove(value); }
		}

		public event Action OnGetFriends
		{
			add { _onGetFriends.Add(value); }
			remove { _onGetFriends.Remove(value); }
		}

		private bool initialized;
		/// <summary>
		/// Null until Initialize, so Friends returns null and FriendsIds, HasFriends and
		/// GetFriendById throw NullReferenceException if used earlier.
		/// </summary>
		protected List<SocialFriend> friends;
		protected int id;
		protected string prefix;
		protected string balance;
		protected string balancePrefix;
		protected string getCurrencyPrefix;
		protected string photoSizePrefix;
		protected bool allowBalance;

		public SocialServiceBase()
		{
		}

		public virtual void Initialize()
		{
			// Each call replaces the list, so calling Initialize again drops any friends already
			// loaded.
			friends = new List<SocialFriend>();
			initialized = true;
		}

		public virtual List<SocialFriend> Friends
		{
			get { return friends; }
		}

		public virtual List<string> FriendsIds
		{
			// Builds a new list on each call, and duplicate uids are kept.
			get { return friends.Select(c => c.uid).ToList(); }
		}

		public bool HasFriends
		{
			get { return friends.Count > 0; }
		}

		public SocialFriend GetFriendById(string id)
		{
			// Returns the first friend with a matching uid, or null when none matches.
			return friends.FirstOrDefault(f => f.uid == id);
		}

		public virtual void WallPost(string message)
		{
		}

		public virtual void ShowInstall()
		{
		}

		public virtual void ShowSettings()
		{
		}

		public virtual void ShowInviteBox()
		{
		}

		public virtual void GetAppUsers()
		{
		}

		public virtual void GetAppUsersPhoto()
		{
		}

		public virtual void ShowPayment(Int16 price = 0, int resourseCount = 0, object item = null)
		{
		}

		public virtual void GetBalance()
		{
		}

		public virtual void ShareWithFriends()
		{
		}

		public virtual void PostCustomStory(string actionType, string objectType, string fileName)
		{
		}

		public virtual bool AllowBalance
		{
			get { return allowBalance; }
		}

		public bool Initialized
		{
			get { return initialized; }
		}

		public bool Available
		{
			// False for every service, since the property is not virtual.
			get { return false; }
		}

		public int Id
		{
			get { return id; }
		}

		public string Prefix
		{
			get { return prefix; }
		}

		public string Balance
		{
			get { return balance; }
		}

		public virtual string BalancePrefix
		{
			get { return balancePrefix; }
		}

		public virtual string GetCurrencyPrefix
		{
			get { return getCurrencyPrefix; }
		}

		public virtual string PhotoSizePrefix
		{
			get { return photoSizePrefix; }
		}
	}
}
