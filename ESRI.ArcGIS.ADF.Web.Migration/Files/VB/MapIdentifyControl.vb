' Placeholder for the identify control's server code.
