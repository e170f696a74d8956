namespace UniLua { }
