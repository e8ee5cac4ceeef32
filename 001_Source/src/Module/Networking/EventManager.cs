/*
 * Routes network errors and connection results to subscribers, either directly or through a queue.
 * With unity false, Error and ConnectionComplete invoke handlers immediately on the calling
 * thread. With unity true, they enqueue a CLSevent in LSTevents, which a subclass drains by
 * calling GetEvent. Nothing is raised or queued unless a handler is subscribed at that moment.
 */
using System.Collections.Generic;
using System.Net;

namespace R.Net
{
    public class EventManager
    {
        public delegate void delString(string str);
        public delegate void delBool(bool successful);

        public event delString eventError;
        public event delBool eventConnectionComplete;

        public bool unity = false;


        /// <summary>
        /// Proccess events
        /// </summary>
        internal CLSevent GetEvent()
        {
            // Dequeue throws on an empty queue, so callers check LSTevents.Count first, as
            // UDP.Update does.
            CLSevent returnEvent = this.LSTevents.Dequeue();

            switch (returnEvent.eventName)
            {
                case Eventler.connectionComplete:

                    this.eventConnectionComplete((bool)returnEvent.obj);

                    // Null tells the caller the event was already handled here. Other kinds are
                    // returned for the subclass to dispatch.
                    return null;
                case Eventler.error:

                    this.eventError((string)returnEvent.obj);

                    return null;
                default:
                    return returnEvent;
            }
        }

        internal void AddEvent(Eventler eventAdi)
        {
            // The null is cast to Packet to select the Packet overload rather than the object one.
            this.AddEvent(eventAdi, (Packet)null);
        }
        internal void AddEvent(Eventler eventAdi, object obje)
        {
            this.LSTevents.Enqueue(new CLSevent { eventName = eventAdi, obj = obje });
        }
        internal void AddEvent(Eventler eventAdi, Packet packet)
        {
            this.LSTevents.Enqueue(new CLSevent { eventName = eventAdi, packet = packet });
        }
        internal void AddEvent(Eventler eventAdi, Packet packet, EndPoint endpoint)
        {
            this.LSTevents.Enqueue(new CLSevent { eventName = eventAdi, packet = packet, endpoint = endpoint });
        }


        internal void Error(string msj)
        {
            if (this.eventError != null)
            {
                if (unity)
                    AddEvent(Eventler.error, msj);
                else
                    this.eventError(msj);
            }
        }
        internal void ConnectionComplete(bool state)
        {
            if (this.eventConnectionComplete != null)
            {
                if (unity)
                    AddEvent(Eventler.connectionComplete, state);
                else
                    this.eventConnectionComplete(state);
            }
        }

        internal Queue<CLSevent> LSTevents = new Queue<CLSevent>();


        /// <summary>
        /// Virtual so that subclasses also clear their own events; UDP clears eventReceivePacket.
        /// </summary>
        public virtual void ResetEvent()
        {
            this.eventConnectionComplete = null;
            this.eventError = null;
        }
    }
}
