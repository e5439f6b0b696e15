/*
 * Routes each posted notification to the handlers added for its type. One combined delegate per
 * type is kept in a dictionary on the shared defaultCenter. A BoolNotification adds a flag that
 * listeners read by casting.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Passes notifications between the game's objects: each one goes to the listeners of its type.
/// </summary>
public class NotificationCenter
{
	public static readonly NotificationCenter defaultCenter = new NotificationCenter();
	private readonly Dictionary<NotificationType, Action<Notification>> listeners = new Dictionary<NotificationType, Action<Notification>>();

	public void addListener(Action<Notification> handler, NotificationType type)
	{
		// A handler added twice runs twice on each post and needs two removals.
		listeners[type] = listeners.GetValueOrDefault(type) + handler;
	}

	public void removeListener(Action<Notification> handler, NotificationType type)
	{
		listeners[type] = listeners.GetValueOrDefault(type) - handler;
	}

	public void postNotification(Notification note)
	{
		// A type that never had a handler gives null, and so does one whose last handler was
		// removed, so posting to either does nothing.
		listeners.GetValueOrDefault(note.type)?.Invoke(note);
	}
}

public class Notification
{
	public NotificationType type;

	public Notification(NotificationType type)
	{
		this.type = type;
	}
}

public class BoolNotification : Notification
{
	public bool varBool;

	public BoolNotification(NotificationType type, bool varBool) : base(type)
	{
		this.varBool = varBool;
	}
}

public enum NotificationType
{
	OnBadgeUpdate,
	OnScoreLoaded,
	OnVideoShown,
	OnPressedPlayAgain,
	OnPlayerDestroyed
}
