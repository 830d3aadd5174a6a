/*
 * Produces indexes that run from 0 to maxValue and then wrap back to 0. For example, maxValue 2
 * gives 0, 1, 2, 0, 1.
 */
namespace Velvotra.Cryptography.Providers.TestXorInternals
{
    internal class CyclicIterator
    {
        private int _maxValue;
        private int _currentValue;

        public CyclicIterator(int maxValue)
        {
            _maxValue = maxValue;
            _currentValue = 0;
        }

        public int Value
        {
            get { return _currentValue; }
        }

        public void Shift()
        {
            // If maxValue is 0 or negative, Value stays at 0 forever.
            if (_currentValue >= _maxValue)
            {
                _currentValue = 0;
                return;
            }

            ++_currentValue;
        }
    }
}
