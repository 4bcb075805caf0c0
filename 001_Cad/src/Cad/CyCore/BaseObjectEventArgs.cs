/*
 * Carries the sender object, the event description and an optional data object for base object
 * events. It also carries a Reactive flag that can be changed after construction. Sender,
 * description and data are fixed once the object is built.
 */
using System;

using Cad.CyUtil;

namespace Cad.CyCore
{
	/// <summary>
	/// Event data arguments of base object events.
	/// </summary>
	public class BaseObjectEventArgs : EventArgs 
	{
		private readonly BaseObject		baseObject;
		private readonly BaseObjectEventDescription	description;
		private readonly object		eventObject;
		/// <summary>
		/// Reactive is the only field that is not readonly, so any handler holding the args can
		/// change it.
		/// </summary>
		private bool		reactive;


		/// <summary>
		/// Constructor.
		/// </summary>
		public BaseObjectEventArgs(BaseObject sender, BaseObjectEventDescription description,
			object data)
		{
			this.baseObject		= sender;
			this.description	= description;
			this.eventObject	= data;
			this.reactive		= false;
		}

        /// <summary>
        /// Same as the first constructor, but sets the Reactive flag from the caller instead of
        /// defaulting it to false.
        /// </summary>
        public BaseObjectEventArgs(BaseObject sender, BaseObjectEventDescription description,
			object data, bool reactive)
		{
			this.baseObject		= sender;
			this.description	= description;
			this.eventObject	= data;
			this.reactive		= reactive;
		}


		public BaseObject Sender 
		{
			get { return baseObject; }
		}

		public BaseObjectEventDescription Description 
		{
			get { return description; }
		}

		public Object Data
		{
			get { return eventObject; }
		}

        public bool Reactive
        {
            get { return reactive; }
            set { reactive = value; }
        }

        /// <summary>
        /// The output is "sender: description (reactive, data)". A null data object is written as
        /// the literal text "null", because string.Format would otherwise print an empty string.
        /// </summary>
        public override string ToString()
        {
            if (eventObject == null)
                return string.Format("{0}: {1} ({2}, {3})", baseObject, description, reactive, "null");
            else
                return string.Format("{0}: {1} ({2}, {3})", baseObject, description, reactive, eventObject);
        }
	}
}
