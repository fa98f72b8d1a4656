/*
 * Contract for an event dispatcher in which events are keyed by a string name or an integer id.
 * Listeners are added or removed either as parameterless handlers or as handlers that receive a
 * CEvent, each under either kind of key. Events are fired with or without an extra data object,
 * through two overload families with matching parameter lists, and clearEvents takes no arguments.
 */
namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	/// <summary>
	/// This handler form receives a CEvent, while EventHandlerFunction gets no arguments.
	/// </summary>
	public delegate void DataEventHandlerFunction(CEvent e);

    public interface IDispatcher
    {

        void addEventListener(string eventName, EventHandlerFunction handler);

        void addEventListener(int eventID, EventHandlerFunction handler);

		void addEventListener(string eventName, DataEventHandlerFunction handler);
		
		void addEventListener(int eventID, DataEventHandlerFunction handler);
        //--------------------------------------
        //
        // REMOVE EVENTS
        //
        //--------------------------------------

        void removeEventListener(string eventName, EventHandlerFunction handler);
		
		void removeEventListener(int eventID, EventHandlerFunction handler);

		void removeEventListener(string eventName, DataEventHandlerFunction handler);
		
		void removeEventListener(int eventID, DataEventHandlerFunction handler);
        //--------------------------------------
        //
        // DISPATCH
        //
        //--------------------------------------

        void dispatchEvent(int eventID);

        void dispatchEvent(int eventID, object data);

        void dispatchEvent(string eventName);

        void dispatchEvent(string eventName, object data);


        /// <summary>
        /// These have the same parameter lists as the dispatchEvent overloads above.
        /// </summary>
        void dispatch(int eventID);

        void dispatch(int eventID, object data);

        void dispatch(string eventName);

        void dispatch(string eventName, object data);

        void clearEvents();

    }
}
