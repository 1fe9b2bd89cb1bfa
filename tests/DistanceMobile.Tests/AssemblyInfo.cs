using Xunit;

// The app keeps static state (Application.Current, DataStore, the session), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
