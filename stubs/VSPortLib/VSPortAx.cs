// Stand-in for the virtual serial port's ActiveX control, a Windows driver these machines lack.
// It keeps whether the port is created in memory; no application sits on the port's other end,
// so nothing arrives to be read, no line changes and what is written or signalled goes nowhere.
namespace VSPortLib
{
    public delegate void RxCharHandler(int count);

    public delegate void LineHandler(bool state);

    public class VSPortAx
    {
#pragma warning disable 67
        public event RxCharHandler OnRxChar;
        public event LineHandler OnDTR;
        public event LineHandler OnRTS;
#pragma warning restore 67

        public bool IsCreated { get; private set; }
        public bool Rts { get; private set; }
        public bool Dtr { get; private set; }

        public bool Create(string portName)
        {
            IsCreated = true;
            return true;
        }

        public void Delete()
        {
            IsCreated = false;
        }

        public void SetCTS(bool state)
        {
        }

        public void SetDSR(bool state)
        {
        }

        public object ReadArray(int count)
        {
            return new byte[0];
        }

        public void WriteArray(object data)
        {
        }
    }
}
