/// <summary>
/// Six notification icon kinds, numbered zero through five in declared order.
/// </summary>
public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star };
