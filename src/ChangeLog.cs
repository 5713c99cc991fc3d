/*
 * Holds one batch of converted change-log entries with an end-of-data flag and a pass token;
 * CRMConverter.ConvertChangeLog fills it with one slot per ERP change.
 */
using System;

public class ChangeLog : IDisposable
{
	private bool _bAtEnd = false;
	private String _strNextPassToken = null;
	private ChangeLogEntry[] _oChangeLogInstances;
	private bool _bDisposed = false;

	public ChangeLog()
	{
	}

	public ChangeLog (int length)
	{
        // A length of zero or less leaves the array null rather than empty, so readers of
        // ChangeLogInstances must allow for null.
        if (length > 0)
        {
            _oChangeLogInstances = new ChangeLogEntry[length];
            for (int i = 0; i <= _oChangeLogInstances.Length - 1; i++)
            {
                _oChangeLogInstances[i] = new ChangeLogEntry();
            }
        }
	}

	public bool AtEnd
	{
		get
		{
			 return _bAtEnd;
		}
		set
		{
			 _bAtEnd = value;
		}
	}

	public String NextPassToken
	{
		get
		{
			 return _strNextPassToken;
		}
		set
		{
			 _strNextPassToken = value;
		}
	}

	public ChangeLogEntry[] ChangeLogInstances
	{
		get
		{
			 return _oChangeLogInstances;
		}
		set
		{
			 _oChangeLogInstances = value;
		}
	}

    public void Dispose()
    {
        Dispose(true);

        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (!_bDisposed)
        {
            // This only sets each slot to null; it does not dispose the entries, and it skips a
            // null array.
            if (disposing && this.ChangeLogInstances != null)
            {
                Array.Clear(this.ChangeLogInstances, 0, this.ChangeLogInstances.Length);
            }
        }

        // The flag is set on every call, so any later call skips the clear.
        _bDisposed = true;
    }

}
