using System;
using System.Collections.Generic;
using GooglePlayGames.Native;
using GooglePlayGames.OurUtils;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
  /// <summary>
  /// Client that controls everything about Events.
  /// </summary>
  public interface IEventsClient
  {
    /// <summary>
    /// Asynchronously loads all events.  This will return success only if it was able to
    /// retrieve data from the server.
    /// </summary>
    /// <param name="callback">Callback invoked with the data</param>
    void FetchAllEvents(DataSource source,
      Action<ResponseStatus, List<IEvent>> callback);

    /// <summary>
    /// Asynchronously loads the event with the given id.  This will return success only if
    /// it was able to retrieve data from the server.
    /// </summary>
    /// <param name="callback">Callback invoked with the data</param>
    /// <param name="eventId">The ID of the Event to retrieve.</param>
    void FetchEvent(DataSource source, string eventId,
      Action<ResponseStatus, IEvent> callback);

    /// <summary>
    /// Increments the event with the given id.  This value will be sent to the server
    /// at an arbitrary future time.
    /// </summary>
    /// <param name="eventId">The ID of the Event to increment by the specified amount</param>
    /// <param name="stepsToIncrement">The value to increment this event by. Negative values will be
    /// dropped by the server.</param>
    void IncrementEvent(string eventId, uint stepsToIncrement);
  }

  /// <summary>
  /// Values start at 1, so a zero-initialized field holds no valid member. Compare against Hidden
  /// and Revealed rather than treating 0 as either. The uint in IncrementEvent rules out negative
  /// steps at compile time. Increments are sent later, so an immediate fetch may not show them yet.
  /// </summary>
  public enum EventVisibility
  {
    Hidden = 1,
    Revealed = 2,
  }
}
