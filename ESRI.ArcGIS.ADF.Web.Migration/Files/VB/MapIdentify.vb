' Placeholder for the identify tool's server code.
